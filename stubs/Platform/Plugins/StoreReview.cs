// Stand-in for Plugin.StoreReview: writes the store page it was asked to open to standard output.
using System;

namespace Plugin.StoreReview
{
    public class StoreReviewImplementation
    {
        public void OpenStoreListing(string appId) => Console.WriteLine("Store: listing of " + appId);

        public void OpenStoreReviewPage(string appId) => Console.WriteLine("Store: review page of " + appId);
    }

    public static class CrossStoreReview
    {
        public static StoreReviewImplementation Current { get; } = new StoreReviewImplementation();
    }
}
