/*
 * Runs the remove-ads in-app purchase flow for the Explore page. The restore button asks the store
 * for an earlier purchase, and the remove-ads button goes through ShowPurchaseDialog. MakePurchase
 * and WasItemPurchased each choose a product ID from the debugger state and the platform, call the
 * billing plugin, and disconnect in a finally block. On success they call RemoveAdsPurchase, which
 * sets the shared removeAds field and stores it in the application properties under "_removeAds".
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;
using System.Linq;
using System.Diagnostics;
using Plugin.InAppBilling;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {
        /// <summary>
        /// The store query is awaited before any UI change. When it finds the purchase,
        /// WasItemPurchased has already stored the flag, so this handler only tells the user and
        /// hides both purchase buttons.
        /// </summary>
        async void RestoreClicked(object sender, EventArgs e)
        {
            //test if was purchased
            removeAds = await WasItemPurchased();

            if (removeAds)
            {
                await DisplayAlert("Restored", "Ads have been removed!", "OK");
                restoreBtn.IsVisible = false;
                removeAdsBtn.IsVisible = false;
            }
            else
            {
                // This alert also appears when billing could not connect or an exception was
                // swallowed, because WasItemPurchased returns false in those cases too.
                await DisplayAlert("Issue", "No previous purchase found.", "OK");
            }
        }

        async void RemoveAdsClicked(object sender, EventArgs e)
        {
            // hasPurchased is never changed in this method, so in devMode the dialog branch is the
            // one that runs.
            bool hasPurchased = true;

            if (!devMode)
            {
                //go to store
                if (await ShowPurchaseDialog())
                {
                    await DisplayAlert("Unlocked", "Ads have been removed!", "OK");
                }
                else
                {
                    await DisplayAlert("Issue", "There was an error with the purchase.", "OK");
                }

            }
            else if(devMode)
            {//block for debug purchase testing
                if (hasPurchased)
                {
                    if (await ShowPurchaseDialog())
                    {
                        await DisplayAlert("Unlocked", "Ads have been removed!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Issue", "There was an error with the purchase.", "OK");
                    }
                }
                else if (!hasPurchased)
                {
                    RemoveAdsPurchase(true);
                    await DisplayAlert("Unlocked", "Ads have been removed!", "OK");
                }
            }
        }

        /// <summary>
        /// When a debugger is attached, the test product ID is kept and testing mode is turned on.
        /// Otherwise Android and iOS get their own IDs, and any other platform keeps the test ID.
        /// Any non-null purchase result returns true, but only the Purchased and Restored states
        /// store the flag.
        /// </summary>
        public async Task<bool> MakePurchase()
        {
            var billing = CrossInAppBilling.Current;
            string purchaseItem = "android.test.purchased";
            if (Debugger.IsAttached)
            {
                billing.InTestingMode = true;
                //debug test is android.test.purchased
            }
            else if (Device.RuntimePlatform == "Android")
            {
                purchaseItem = "hl_removeads";
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                purchaseItem = "AppStoreHLRemoveAds";
            }
            try
            {
                // This method does not call ConnectAsync before the purchase, unlike
                // WasItemPurchased.
                var purchase = await billing.PurchaseAsync(purchaseItem, ItemType.InAppPurchase);

                if (purchase == null)
                {
                    return false;
                }
                else if (purchase.State == PurchaseState.Purchased)
                {
                    RemoveAdsPurchase(true);
                }
                else if (purchase.State == PurchaseState.Restored)
                {//was previously purchased
                    RemoveAdsPurchase(true);
                }
                return true;
            }
            catch (InAppBillingPurchaseException pEx)
            {
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Disconnect, it is okay if we never connected
                await billing.DisconnectAsync();
            }

            // This line is reached only after a caught exception; the finally disconnect has
            // already run.
            return false;
        }

        /// <summary>
        /// Uses the same product ID choice as MakePurchase. It connects, reads all in-app purchases
        /// and looks for one whose ProductId matches.
        /// </summary>
        public async Task<bool> WasItemPurchased()
        {

            var billing = CrossInAppBilling.Current;
            string purchaseItem = "android.test.purchased";
            if (Debugger.IsAttached)
            {
                billing.InTestingMode = true;
                //debug test is android.test.purchased
            }
            else if (Device.RuntimePlatform == "Android")
            {
                purchaseItem = "hl_removeads";
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                purchaseItem = "AppStoreHLRemoveAds";
            }
            try
            {
                var connected = await billing.ConnectAsync(true);

                // A failed connection returns false right away, and the finally block still
                // disconnects.
                if (!connected)
                {
                    //Couldn't connect to billing, could be offline
                    return false;
                }

                //check purchases
                var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

                var purchase = purchases?.Any(p => p.ProductId == purchaseItem);

                if (purchase != null && (bool)purchase)
                {//previous purchase exists
                    RemoveAdsPurchase(true);
                    return true;
                }

                return false;


            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Disconnect, it is okay if we never connected
                await billing.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// Only true is acted on; false leaves both the field and the stored property unchanged.
        /// The value is stored as the string "True" from bool.ToString.
        /// </summary>
        protected virtual void RemoveAdsPurchase(bool b)
        {
            if(b)
            {
                removeAds = true;
                // The ContainsKey check is needed because Add throws if the key already exists,
                // for example on a second restore.
                if (Application.Current.Properties.ContainsKey("_removeAds"))
                {
                    Application.Current.Properties["_removeAds"] = removeAds.ToString();
                }
                else
                {
                    Application.Current.Properties.Add("_removeAds", removeAds.ToString());
                }
            }
        }
    }
}
