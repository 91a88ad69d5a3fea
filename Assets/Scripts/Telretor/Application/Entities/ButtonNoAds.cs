/*
 * Shows the store price of the "noads" purchase on the button each time the button is enabled.
 */
using Telretor.Entities;

namespace Telretor.Application.Entities
{
public class ButtonNoAds : ExtendedButton
{
	public Text cost;

    bool noADsAvailable;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        UpdateState();
    }

    public bool IsAvailable()
    {
        return true;
    }

    void UpdateState()
    {
        // Scans every listed purchase. If none has that id the cost text stays unchanged, and if
        // several match, the last one's price wins.
        foreach (Platform.Purchases.PurchaseData purchase in Platform.Purchases.purchases)
        {
            if (purchase.id == "noads")
            {
                noADsAvailable = true;
                cost.SetText(purchase.price);
            }
        }
    }
}
}
