/*
 * Starts an asynchronous flush on the client, then an asynchronous page fetch, with both sharing
 * one AsyncWriteResult as their callback state. An operation that completes synchronously is ended
 * inline in BeginFetch. The static callbacks end only operations that complete asynchronously.
 * EndFetch either rethrows a stored exception or returns the pages, and FetchSync runs the same
 * flush-then-fetch order while blocking.
 */
using System;

internal class PageFetcher
{
   private static AsyncCallback fetchCallback;

   private static AsyncCallback flushCallback;

   internal PageFetcher()
   {
   }

   internal IAsyncResult BeginFetch(ServiceClient client, AsyncCallback callback, object state)
   {
      AsyncWriteResult result = new AsyncWriteResult(client, callback, state);
      result.gkl();
      // flushCallback ignores synchronous completions, so this branch must end the flush itself or
      // it would never be ended.
      IAsyncResult flushResult = client.__n5feceb66ffc86f38d952786c(flushCallback, result);
      if (flushResult.CompletedSynchronously)
      {
         ((NetworkRequest)client).__n5feceb66ffc86f38d952786c(flushResult);
         result.gkm();
      }
      PageRequest request = client.fri().lic();
      result.gkl();
      IAsyncResult fetchResult = request.sss(fetchCallback, result);
      if (fetchResult.CompletedSynchronously)
      {
         Page[] pages = client.fri().lhx.__n6b86b273ff34fce19d6b804e(fetchResult);
         // If adj already holds an exception, it is kept rather than overwritten by the pages.
         if (!(result.adj() is Exception))
         {
            result.adk(pages);
         }
         result.gkm();
      }
      result.gkp();
      return result;
   }

   internal Page[] EndFetch(IAsyncResult asyncResult)
   {
      // The stored outcome is either an Exception or the Page array set through adk.
      object outcome = AsyncWriteResult.gkn(asyncResult);
      if (outcome is Exception)
      {
         throw (Exception)outcome;
      }
      Page[] result = (Page[])outcome;
      return result;
   }

   private static void OnFetchCompleted(IAsyncResult asyncResult)
   {
      // BeginFetch already ended synchronous completions, so handling them here would end the
      // fetch twice.
      if (asyncResult.CompletedSynchronously)
      {
         return;
      }
      AsyncWriteResult result = (AsyncWriteResult)asyncResult.AsyncState;
      try
      {
         ServiceClient client = (ServiceClient)result.gkk();
         Page[] pages = client.fri().lhx.__n6b86b273ff34fce19d6b804e(asyncResult);
         if (!(result.adj() is Exception))
         {
            result.adk(pages);
         }
         result.gkm();
      }
      catch (Exception ex)
      {
         result.gkn(ex);
         return;
      }
      catch
      {
         // Wraps throws that are not Exception objects so that EndFetch still has an Exception to
         // rethrow.
         result.gkn(new Exception("A non-CLS Compliant Exception."));
         return;
      }
   }

   private static void OnFlushCompleted(IAsyncResult asyncResult)
   {
      if (asyncResult.CompletedSynchronously)
      {
         // The same synchronous-completion rule as OnFetchCompleted applies to the flush.
         return;
      }
      AsyncWriteResult result = (AsyncWriteResult)asyncResult.AsyncState;
      try
      {
         ServiceClient client = (ServiceClient)result.gkk();
         ((NetworkRequest)client).__n5feceb66ffc86f38d952786c(asyncResult);
         result.gkm();
      }
      catch (Exception ex)
      {
         result.gkn(ex);
      }
      catch
      {
         result.gkn(new Exception("A non-CLS Compliant Exception."));
      }
   }

   internal Page[] FetchSync(ServiceClient client)
   {
      // Flushes before fetching, in the same order as the asynchronous path.
      client.Flush();
      Page[] result = client.fri().lic().sss();
      return result;
   }

   static PageFetcher()
   {
      // The callbacks are shared by all instances and recover their per-call state from
      // AsyncState.
      fetchCallback = new AsyncCallback(OnFetchCompleted);
      flushCallback = new AsyncCallback(OnFlushCompleted);
   }
}
