/*
 * Runs the in-app purchase that removes ads and reports whether it succeeded. The product ID
 * depends on the platform and on whether a debugger is attached, which also puts the billing
 * plugin into testing mode. The method connects to the store, buys the product, records the
 * purchase locally, then acknowledges it. Every error path ends with false, and the store
 * connection is always closed.
 */
using System;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {
        #region Private methods

        private async Task<bool> ShowPurchaseDialog()
        {
            var connected = false;
            var inAppBilling = CrossInAppBilling.Current;
            var productToPurchase = "android.test.purchased";

            // On platforms other than Android and iOS, neither switch matches, so the ID set above
            // is kept.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                inAppBilling.InTestingMode = true;
                switch (Device.RuntimePlatform)
                {
                    case "Android":
                        productToPurchase = "android.test.purchased";
                        break;

                    case "iOS":
                        productToPurchase = $"AppStoreHLRemoveAds";
                        break;

                    default:
                        break;
                }
            }
            else
            {
                switch (Device.RuntimePlatform)
                {
                    case "Android":
                        productToPurchase = "hl_removeads";
                        break;

                    case "iOS":
                        productToPurchase = "AppStoreHLRemoveAds";
                        break;

                    default:
                        break;
                }
            }
            try
            {
                connected = await inAppBilling.ConnectAsync(true);
                if (!connected)
                {
                    //we are offline or can't connect, don't try to purchase
                    await DisplayAlert("Unable to Connect", "Unable to connect to the app store, check your internet connectivity and try again.", "OK");
                    // Leaving here still runs the finally block, so the disconnect happens even
                    // when the connection failed.
                    return false;
                }
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productToPurchase, ItemType.InAppPurchase);

                // A null result is treated as not purchased.
                if (purchase == null) return false;

                // Only the Purchased state counts as success; every other state returns false.
                switch (purchase.State)
                {
                    case PurchaseState.Purchased:
                        // The purchase is recorded before acknowledging, so the ads stay removed
                        // even if acknowledging throws, since that exception is ignored.
                        this.RemoveAdsPurchase(true);

                        try
                        {
                            await CrossInAppBilling.Current.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                        }
                        catch (Exception) { }

                        return true;

                    default:
                        return false;
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                // After the alert, control leaves the try and falls through to the final return
                // false.
                await DisplayAlert("Billing Error:", purchaseEx.Message, "OK");
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                await inAppBilling.DisconnectAsync();
            }

            return false;
        }

        #endregion Private methods
    }
}
