/*
 * Pairs a coin upgrade button with a reward alternative and shows one of them based on the
 * player's balance. Both buttons get the same percentage and description whether visible or not.
 * Spine start and shake reach only the buttons that are active.
 */
using UnityEngine;
using Telretor.Entities;

using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class UpgradeButtonContainer : Node
{
	public UpgradeButton upgradeButton;
	public UpgradeRewardButton upgradeRewardButton;
	public ParticleSystem particle;

    public void ShowNecessaryButtons(int price, int percentage, string description)
    {
        if(CounterManager.values.coins >= price)
        {
            upgradeButton.ShowButton();
			upgradeRewardButton.HideButton();
        }
        else if(CounterManager.values.gems >= SettingsManager.application.minimumGemsQuantityForExchange)
        {
            upgradeButton.ShowButton();
            upgradeRewardButton.HideButton();
        }
        else
        {
            upgradeRewardButton.ShowButton();
            upgradeButton.HideButton();
        }

        UpdateButtonsInfo(price, percentage, description);
    }
    
    void UpdateButtonsInfo(int price, int percentage, string description)
    {
        upgradeButton.UpdateButtonInfo(price, percentage, description);
        upgradeRewardButton.UpdateButtonInfo(percentage, description);
    }

    public void ActivateSpine()
	{
		if(upgradeButton.gameObject.activeSelf)
		{
			upgradeButton.ActivateSpine();
		}

		if (upgradeRewardButton.gameObject.activeSelf)
		{
			upgradeRewardButton.ActivateSpine();
		}
	}

	public void ActivateParticle()
	{
		particle.Play();
		Events.OnUpgradeBought();
    }

    public void ShakeButton()
	{
		if (upgradeButton.gameObject.activeSelf)
        {
			upgradeButton.Shake();
        }

        if (upgradeRewardButton.gameObject.activeSelf)
        {
			upgradeRewardButton.Shake();
        }
    }
}
}
