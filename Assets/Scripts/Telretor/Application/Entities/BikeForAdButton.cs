/*
 * Shows a bike picture on a button. Each time it is enabled it picks a random bike and fetches
 * that bike's texture from BikeImagesManager, except when the previous state was Settings, in
 * which case the current bike is kept.
 */
using UnityEngine;
using UnityEngine.UI;

using Telretor.Entities;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
public class BikeForAdButton : ExtendedButton
{
	public RawImage bikeImg;

    public ItemsManager.BikeData currentBikeData;

    protected override void OnEnable()
    {
        base.OnEnable();

        if(StatesManager.previousState != StatesManager.State.Settings)
        {
            SetBike(ItemsManager.GetRandomBikeData());
        }
    }

    public void SetBike(ItemsManager.BikeData bikeData)
    {
        currentBikeData = bikeData;

        SetTexture();
    }

    protected void SetTexture()
    {
        bikeImg.texture = BikeImagesManager.GetTexture(currentBikeData);
    }
}
}
