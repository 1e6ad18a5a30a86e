using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Grants a product only when the store answers that it was paid.
/// </summary>
public class IAPManager : Singleton<IAPManager>
{
    public void BuyHints6()
    {
        if (Billing.Purchase("hints_6"))
            HintController.Instance.Add(6);
    }

    public void BuyHints25()
    {
        if (Billing.Purchase("hints_25"))
            HintController.Instance.Add(25);
    }

    public void BuyDiamondMember()
    {
        if (Billing.Purchase("diamond_member"))
            PlayerPrefs.SetInt("DiamondMember", 1);
    }

    public void BuyRemoveAds()
    {
        if (Billing.Purchase("remove_ads"))
            PlayerPrefs.SetInt("RemoveAds", 1);
    }
}
