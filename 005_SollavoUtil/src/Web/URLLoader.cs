/*
 * Runs batches of web requests in parallel and reports each outcome to its IWebRequestItem. Load
 * starts one asynchronous request per item through LoadAsync and blocks on an event. A shared
 * counter, decremented after each item's OnComplete, sets that event when it reaches zero.
 * BeginGetResponseCallback builds a WebRequestCallbackState for either the response stream or the
 * exception, invokes the callback once, and then closes the response. A thread-pool wait aborts
 * requests that run past their Timeout.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net;
using System.Collections.Generic;
using Sollavo.Util.Logging;

namespace Sollavo.Util.Web
{
    public class URLLoader
    {
        /// <summary>
        /// Carries a request and its callback through the Begin/End asynchronous calls.
        /// </summary>
        private class WebRequestAsyncState
        {
            public System.Net.WebRequest WebRequest { get; set; }
            public IWebRequestItem RequestItem { get; set; }
            public byte[] RequestBytes { get; set; }
            public Action<WebRequestCallbackState> ResponseCallback { get; set; }
            public DateTime StartTime { get; set; }
        }

        /// <summary>
        /// Holds either a response stream with its response, or an exception, never both.
        /// RequestTimeSpan runs from StartTime to when this object is built, just before the
        /// callback runs.
        /// </summary>
        public class WebRequestCallbackState
        {
            public Stream ResponseStream { get; private set; }
            public Exception Exception { get; private set; }
            public System.Net.WebResponse WebResponse { get; private set; }
            public TimeSpan RequestTimeSpan { get; private set; }

            public WebRequestCallbackState(Stream responseStream, System.Net.WebResponse webResponse, DateTime startTime)
            {
                ResponseStream = responseStream;
                WebResponse = webResponse;
                RequestTimeSpan = DateTime.Now - startTime;
            }

            public WebRequestCallbackState(Exception exception, DateTime startTime)
            {
                Exception = exception;
                RequestTimeSpan = DateTime.Now - startTime;
            }
        }

        static URLLoader()
        {
            // Runs once, before the first use of URLLoader, and raises the per-host connection
            // limit so that a batch aimed at one server is not queued behind a small default
            // limit.
            System.Net.ServicePointManager.DefaultConnectionLimit = 100;
        }

        /// <summary>
        /// Returns only after every item's OnComplete has run, so callers can read results straight
        /// away. Callbacks run on thread-pool threads.
        /// </summary>
        public static void Load(IEnumerable<IWebRequestItem> requestItems)
        {
            int pending = requestItems.Count();

            using (ManualResetEvent resetEvent = new ManualResetEvent(false))
            {
                DateTime startTime = DateTime.Now;
                double maxDuration = 0;
                int maxDurationRequestId = -1;

                LogHelper.log(string.Format("Load URL Request: Count {0}", requestItems.Count()), LogLevel.INFO);

                // An empty batch sets the event at once, so WaitOne does not block forever.
                if (pending == 0)
                {
                    resetEvent.Set();
                }

                foreach (IWebRequestItem requestItem in requestItems)
                {
                    // The lambda captures requestItem, which is the loop's own item, so each log
                    // line and OnComplete call targets the matching item.
                    LoadAsync(requestItem, (WebRequestCallbackState callbackState) =>
                        {
                            try
                            {
                                if (callbackState.WebResponse != null)
                                {
                                    double duration = callbackState.RequestTimeSpan.TotalMilliseconds;
                                    LogLevel level = LogLevel.DEBUG;

                                    if (duration > 1000)
                                        level = LogLevel.INFO;

                                    // Tracks the slowest request so the summary line can name it.
                                    if (duration > maxDuration)
                                    {
                                        maxDuration = duration;
                                        maxDurationRequestId = requestItem.Id;
                                    }

                                    LogHelper.log(string.Format("Completed loading URL: Id {0}, Type {1}, Length {2}, Duration {3}",
                                                                requestItem.Id, callbackState.WebResponse.ContentType, callbackState.WebResponse.ContentLength, duration),
                                                  level);
                                }

                                requestItem.OnComplete(callbackState);
                            }
                            finally
                            {
                                // The decrement sits in finally, so an exception from OnComplete
                                // still counts the item as done. The last item to finish releases
                                // Load.
                                if (Interlocked.Decrement(ref pending) == 0)
                                {
                                    resetEvent.Set();
                                }
                            }
                        });
                }

                resetEvent.WaitOne();

                TimeSpan duration2 = DateTime.Now - startTime;
                double durationInMs = duration2.TotalMilliseconds;
                LogHelper.log(string.Format("Completed Load URL Request: Count {0}, Overall Duration {1}, Average Duration {2}, Max Duration {3}, Max Duration Id {4}",
                                             requestItems.Count(), durationInMs, durationInMs / requestItems.Count(), maxDuration, maxDurationRequestId), LogLevel.INFO);
            }
        }

        /// <summary>
        /// Starts a GET response read. The callback receives the result on a pool thread.
        /// </summary>
        public static void LoadAsync(IWebRequestItem requestItem, Action<WebRequestCallbackState> responseCallback)
        {
            System.Net.WebRequest webRequest = requestItem.OnCreate(requestItem);

            LogHelper.log(string.Format("Begin loading URL: Id {0}, URL {1}", requestItem.Id, webRequest.RequestUri.ToString()), LogLevel.DEBUG);

            IAsyncResult asyncResult = webRequest.BeginGetResponse(BeginGetResponseCallback, new WebRequestAsyncState { WebRequest = webRequest, RequestItem = requestItem, ResponseCallback = responseCallback, StartTime = DateTime.Now });
            // WebRequest.Timeout has no effect on asynchronous requests. This one-shot wait aborts
            // the request after Timeout milliseconds, which makes EndGetResponse throw and routes
            // the failure through the normal callback.
            ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, (s, timedOut) => { if (timedOut) webRequest.Abort(); }, null, webRequest.Timeout, true);
        }

        /// <summary>
        /// Builds an HttpWebRequest with the given method and content type set.
        /// </summary>
        private static HttpWebRequest CreateHttpWebRequest(string url, string httpMethod, string contentType)
        {
            System.Net.HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

            webRequest.ContentType = contentType;
            webRequest.Method = httpMethod;

            return webRequest;
        }

        /// <summary>
        /// Writes RequestBytes to the request body and then starts reading the response. A failure
        /// is delivered to the callback as an exception, or rethrown if the state could not be
        /// read.
        /// </summary>
        private static void BeginGetRequestStreamCallback(IAsyncResult asyncResult)
        {
            Stream requestStream = null;
            WebRequestAsyncState state = null;

            try
            {
                state = (WebRequestAsyncState)asyncResult.AsyncState;
                requestStream = state.WebRequest.EndGetRequestStream(asyncResult);

                requestStream.Write(state.RequestBytes, 0, state.RequestBytes.Length);

                requestStream.Close();

                // The new StartTime means the reported duration covers only the response phase.
                state.WebRequest.BeginGetResponse(BeginGetResponseCallback, new WebRequestAsyncState { WebRequest = state.WebRequest, RequestItem = state.RequestItem, ResponseCallback = state.ResponseCallback, StartTime = DateTime.Now });
            }
            catch (Exception ex)
            {
                LogHelper.log(ex);

                if (state != null)
                    state.ResponseCallback(new WebRequestCallbackState(ex, state.StartTime));
                else
                    throw;
            }
            finally
            {
                if (requestStream != null)
                    requestStream.Close();
            }
        }

        /// <summary>
        /// Completes the response and invokes the callback exactly once, with either the stream or
        /// the exception.
        /// </summary>
        private static void BeginGetResponseCallback(IAsyncResult asyncResult)
        {
            System.Net.WebResponse webResponse = null;
            Stream responseStream = null;
            WebRequestAsyncState state = null;
            bool callbackInvoked = false;

            try
            {
                state = (WebRequestAsyncState)asyncResult.AsyncState;
                webResponse = state.WebRequest.EndGetResponse(asyncResult);

                responseStream = webResponse.GetResponseStream();
                // Set before the callback runs, so an exception thrown by the callback itself is
                // not reported a second time. Load's counter would otherwise be decremented twice.
                callbackInvoked = true;

                // The callback must finish with the stream before it returns, because the stream
                // and the response are closed right after.
                state.ResponseCallback(new WebRequestCallbackState(responseStream, webResponse, state.StartTime));

                // Tidy up

                responseStream.Close();
                responseStream = null;

                webResponse.Close();
                webResponse = null;
            }
            catch (System.Net.WebException e)
            {
                // HTTP error statuses are not logged here. OnComplete reads their status code from
                // the exception's Response.
                if (e.Response == null || e.Status != WebExceptionStatus.ProtocolError)
                {
                    LogHelper.log(e);
                }

                if (state == null)
                    throw;
                // A failure while closing, after a successful callback, is logged but not reported
                // to the item again.
                if (!callbackInvoked)
                    state.ResponseCallback(new WebRequestCallbackState(e, state.StartTime));
            }
            catch (Exception ex)
            {
                LogHelper.log(ex);

                if (state == null)
                    throw;
                if (!callbackInvoked)
                    state.ResponseCallback(new WebRequestCallbackState(ex, state.StartTime));
            }
            finally
            {
                if (responseStream != null)
                    responseStream.Close();

                if (webResponse != null)
                    webResponse.Close();
            }
        }

        /// <summary>
        /// Contract for one request: Id labels the log lines, OnCreate builds the request, and
        /// OnComplete receives the outcome on a pool thread.
        /// </summary>
        public interface IWebRequestItem
        {
            int Id { get; set; }
            WebRequest OnCreate(IWebRequestItem requestItem);
            void OnComplete(WebRequestCallbackState callbackState);
        }
    }
}
