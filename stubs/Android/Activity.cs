// Stand-in for the Android device side: the game's Java activity (the player's currentActivity),
// answering each Java method AndroidExternalInterface calls by name. Answers to the game go by
// message to a named object, as UnitySendMessage does. Facebook is a local stand-in user whose
// friends are those listed in the save folder's facebook-friends.json (none without it); billing
// answers unpaid unless a test marks the SKU paid; services only print what they would do.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AndroidDevice
{
    public static class Activity
    {
        public const string FacebookUserId = "100000000000001";

        private static readonly HashSet<string> paid = new HashSet<string>();
        // Store prices by SKU on this device; a SKU not listed costs the default.
        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "freezedrops_15", "$1.99" }, { "freezedrops_40", "$3.99" }, { "coins_25000", "$1.99" },
            { "coins_60000", "$3.99" }, { "coins_150000", "$7.99" }, { "elitepack", "$2.99" }, { "coindoubler", "$4.99" },
        };
        // SKUs bought on this device.
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static bool sessionValid;

        /// <summary>For tests only: the store takes payment for this SKU.</summary>
        public static void MarkPaidForTest(string sku) { paid.Add(sku); }

        /// <summary>For tests only: nothing paid, Facebook logged out.</summary>
        public static void ResetForTest()
        {
            paid.Clear();
            owned.Clear();
            sessionValid = false;
        }

        private static string SavedFile(string name) { return Path.Combine(Application.persistentDataPath, name); }

        private static void Print(string line) { Console.WriteLine("[device] " + line); }

        private static void Answer(string objectName, string method, string arg)
        {
            GameObject target = GameObject.Find(objectName);
            if (target != null)
                target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }

        private static string Friend(string id, string name) { return "{\"id\":\"" + id + "\",\"name\":\"" + name + "\"}"; }

        public static object Call(string method, object[] args)
        {
            string a0 = args.Length > 0 ? Convert.ToString(args[0]) : null;
            switch (method)
            {
                case "getLocale":
                    return Environment.GetEnvironmentVariable("GAME_LOCALE") ?? "en";
                case "getDeviceId":
                    if (!File.Exists(SavedFile("device-id.txt")))
                        File.WriteAllText(SavedFile("device-id.txt"), Guid.NewGuid().ToString("N"));
                    return File.ReadAllText(SavedFile("device-id.txt"));
                case "getSavedUserId":
                    return File.Exists(SavedFile("user-id.txt")) ? File.ReadAllText(SavedFile("user-id.txt")) : string.Empty;
                case "saveUserId":
                    File.WriteAllText(SavedFile("user-id.txt"), a0 ?? string.Empty);
                    return null;

                // Login succeeds at once with no Facebook dialog, and the session stays valid
                // until logout or ResetForTest, never expiring as a real Facebook session can.
                case "login":
                    sessionValid = true;
                    Answer("FacebookInterface", "OnFacebookLogin", "1");
                    return null;
                case "logout":
                    sessionValid = false;
                    Answer("FacebookInterface", "OnFacebookLogout", "1");
                    return null;
                case "isSessionValid":
                    return sessionValid;
                case "requestUserData":
                    Answer("FacebookInterface", "OnFacebookUserData", Friend(FacebookUserId, Environment.GetEnvironmentVariable("GAME_FB_NAME") ?? "Local Player"));
                    return null;
                case "requestUserFriends":
                    Answer("FacebookInterface", "OnFacebookFriends", File.Exists(SavedFile("facebook-friends.json")) ? File.ReadAllText(SavedFile("facebook-friends.json")) : "[]");
                    return null;

                case "purchaseDataAvailable":
                    return true;
                case "getItemPrice":
                    string price;
                    return prices.TryGetValue(a0, out price) ? price : "$0.99";
                case "getItemOwned":
                    return owned.Contains(a0);
                // Unlike Google Play billing, which finishes a purchase through its own dialog and
                // answers later, this answers within the call and succeeds only for a SKU a test
                // marked paid.
                case "purchaseItem":
                    if (paid.Contains(a0))
                        owned.Add(a0);
                    else
                        Print("purchase of " + a0 + " not completed: unpaid");
                    Answer("PurchaseManager", paid.Contains(a0) ? "OnPurchaseSucceeded" : "OnPurchaseFailed", a0);
                    return null;
                case "verifyPurchase":
                    Answer("PurchaseManager", owned.Contains(a0) ? "OnPurchaseVerified" : "OnPurchaseFailed", a0);
                    return null;

                case "tapjoyGetPointsEarned":
                    // Always 0 in this stub, whereas Tapjoy reports the player's point balance.
                    return 0;
                case "chartboostShowInterstitial":
                    Print("chartboost: no interstitial loaded");
                    return null;
                // No interstitial is ever loaded here, so this always answers false, unlike
                // Chartboost, which reports whether one is cached.
                case "chartboostInterstitialLoaded":
                    return false;
                case "writeNameTexture":
                    return 0f;

                case "inviteFriend":
                case "postToWall":
                case "sendTweet":
                case "launchFacebook":
                case "launchTwitter":
                case "launchGooglePlus":
                case "goToStore":
                case "openExternalAppLink":
                case "trackUserId":
                case "trackUserGender":
                case "trackEvent":
                case "trackEventWithParameters":
                case "trackTimedEvent":
                case "timedEventComplete":
                case "startExperiments":
                case "reportGoal":
                case "tapjoyRefresh":
                case "tapjoyClear":
                case "tapjoyShowOffers":
                case "chartboostShowMoreApps":
                    Print(method + "(" + string.Join(", ", args) + ")");
                    return null;
            }
            Print("warning: no Java method " + method);
            return null;
        }
    }
}
