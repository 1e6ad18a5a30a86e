// Stand-in for the app store's billing: every purchase answers unpaid. Only a test may set Paid.
namespace UnityEngine.Purchasing;

public static class Billing
{
    internal static bool Paid;

    public static bool Purchase(string productId)
    {
        Console.WriteLine($"Store: {productId} {(Paid ? "paid" : "unpaid")}");
        return Paid;
    }
}
