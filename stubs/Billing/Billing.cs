// Stand-in for the app store's in-app billing (the store behind the game's PaymentManager): every purchase is answered
// "not paid" at the next frame and recorded in Requests. TestPaid is for a test's own call only: the game and the start never set it.
using System;
using System.Collections.Generic;

namespace billing
{
    public static class Billing
    {
        public static bool TestPaid;
        public static readonly List<string> Requests = new List<string>();

        public static void Purchase(string productId, Action<bool> done)
        {
            bool paid = TestPaid;
            Requests.Add(productId);
            Console.WriteLine("Billing purchase: " + productId + (paid ? " paid" : " not paid"));
            SdkRunner.NextFrame(() => { if (done != null) done(paid); });
        }
    }
}
