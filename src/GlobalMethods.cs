/*
 * Raises a multicast delegate asynchronously with one BeginInvoke per subscriber, passing the
 * message to each; a null delegate, meaning no subscribers, does nothing.
 */
using System;

namespace Troubleshooter
{
    public class GlobalMethods
    {
        public static void FireEvent(MulticastDelegate theMultiDel, string message)
        {
            if (theMultiDel != null)
            {
                Delegate[] delegateArray = theMultiDel.GetInvocationList();

                // The loop casts each entry, so every subscriber must be a TestResultDelegate.
                foreach (TestResultDelegate delegateMethod in delegateArray)
                {
                    delegateMethod.BeginInvoke(message, null, null);
                }
            }
        }
    }
}
