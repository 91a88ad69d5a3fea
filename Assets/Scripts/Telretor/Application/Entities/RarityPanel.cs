/*
 * Shows a rarity's name and colour on a panel whose width depends on the rarity, either instantly
 * or with 0.15 s tweens.
 */
namespace Telretor.Application.Entities
{
    using UnityEngine;
    using DG.Tweening;
    using Telretor.Entities;
    using Telretor.Application.Managers;

    public class RarityPanel : Node
    {
        public Text rarityText;
        public Node background;
        public Spine[] titeSpine;
        public Spine lineSpine;
        
        
        public void SetRarity(ItemsManager.BikeData.Rarity rarity, bool animated = false)
        {
            rarityText.SetData(ItemsManager.GetRarityString(rarity));

            Color color = ItemsManager.GetRarityColor(rarity);

            // The width defaults to 200 for Basic, Unique and any other value. Rare, Epic and
            // Legendary override it.
            float backgroundSize = 200;

            switch (rarity)
            {
                case ItemsManager.BikeData.Rarity.Basic:
                    break;
                case ItemsManager.BikeData.Rarity.Unique:
                    break;
                case ItemsManager.BikeData.Rarity.Rare:
                    backgroundSize = 170;
                    break;
                case ItemsManager.BikeData.Rarity.Epic:
                    backgroundSize = 165;
                    break;
                case ItemsManager.BikeData.Rarity.Legendary:
                    backgroundSize = 270;
                    break;
                default:
                    break;
            }

            // Animated mode tweens the panel's own width from its current value, recolours the
            // background and pops the text in from scale 0. Instant mode sets all three directly,
            // with the text scale at 1.
            if (animated)
            {
                background.Sequence(background.Color(0.15f, color).SetEase(Ease.InSine));
                Sequence(Value(0.15f, GetWidth(), backgroundSize, v => { SetWidth(v); }).SetEase(Ease.InSine));
                
                rarityText.SetScale(0);
                rarityText.Sequence(rarityText.Scale(0.15f, 1).SetEase(Ease.InSine));
            }
            else
            {
                rarityText.SetScale(1);
                background.SetColor(color);
                SetWidth(backgroundSize);
            }
        }
    }
}
