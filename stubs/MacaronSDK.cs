// Stand-in for the maker's platform SDK, written from what the scripts call: the preloader, video
// recording, sharing, native popups and in-app purchases. It prints what it is given. No purchase
// is ever paid here: Purchase answers ERROR_USER_CANCEL unless a test sets another answer, and
// nothing records unless a test sets recording.
using System;

namespace MacaronSDK
{
    public static class Preloader
    {
        public static bool showing;

        public static void ShowPreloader(string title, string message)
        {
            showing = true;
            Console.WriteLine("Preloader: " + title + " " + message);
        }

        public static void HidePreloader() { showing = false; }
    }

    public class EveryplayManager
    {
        public static readonly EveryplayManager Instance = new EveryplayManager();
        public bool recording;

        public bool IsRecording() { return recording; }

        public void StopRecording() { recording = false; }

        public void UploadEveryplay(string key, int value) { Console.WriteLine("Everyplay upload " + key + " " + value); }

        public void OpenEveryPlay() { Console.WriteLine("Everyplay open"); }
    }

    public class NativeShareManager
    {
        public static readonly NativeShareManager Instance = new NativeShareManager();

        public void ShareMedia(string title, string message) { Console.WriteLine("Share " + title + ": " + message); }
    }

    public static class PopupMessage
    {
        public static void ShowPopup(string title, string message, string button)
        {
            Console.WriteLine("Popup " + title + ": " + message + " [" + button + "]");
        }
    }

    public static class IAPManager
    {
        public enum PurchaseResponse { OK, ERROR_RECEIPT, ERROR_USER_CANCEL }

        public struct PurchaseOutcome
        {
            public PurchaseResponse response;
        }

        public class PurchaseResult
        {
            public PurchaseOutcome result;
        }

        public static PurchaseResponse answer = PurchaseResponse.ERROR_USER_CANCEL;

        public static void Purchase(string sku, Action<PurchaseResult> callback)
        {
            Console.WriteLine("Purchase " + sku + ": " + answer);
            callback(new PurchaseResult { result = new PurchaseOutcome { response = answer } });
        }
    }
}
