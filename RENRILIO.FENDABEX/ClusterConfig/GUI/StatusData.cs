/*
 * Holds a status flag, a current message and a message history, each read and written under one
 * shared lock. A caller sets StatusCode and StatusText, then calls StatusUpdated, which appends
 * the text to the history when IncludeTextInList is set and then raises statusChanged. ClearStatus
 * empties the text and history but leaves the flag and the include setting as they are.
 */
using System.Collections.Generic;

namespace RENRILIO.FENDABEX.ClusterConfig.GUI
{
    internal class StatusData
    {
        /// <summary>
        /// Handlers get the instance itself and read its current values through the properties.
        /// </summary>
        internal delegate void StatusChangedEventHandler(StatusData statusData);
        internal event StatusChangedEventHandler statusChanged;

        private object statusLock = new object();
        private bool statusCode;
        private string statusText;

        private bool includeTextInList;

        private List<string> statusList = new List<string>();

        internal bool StatusCode
        {
            get
            {
                bool returnValue = false;
                lock (statusLock)
                {
                    returnValue = statusCode;
                }
                return returnValue;
            }
            set
            {
                lock (statusLock)
                {
                    statusCode = value;
                }
            }
        }

        internal string StatusText
        {
            get
            {
                string returnValue = string.Empty;
                lock (statusLock)
                {
                    returnValue = statusText;
                }
                return returnValue;
            }
            set
            {
                lock (statusLock)
                {
                    statusText = value;
                }
            }
        }

        internal bool IncludeTextInList
        {
            get
            {
                bool returnValue = false;
                lock (statusLock)
                {
                    returnValue = includeTextInList;
                }
                return returnValue;
            }
            set
            {
                lock (statusLock)
                {
                    includeTextInList = value;
                }
            }
        }

        internal List<string> StatusList
        {
            get
            {
                List<string> returnlist = null;
                lock (statusLock)
                {
                    // This returns the list object itself, not a copy, so changes made through it
                    // reach this instance's history.
                    returnlist = statusList;
                }
                return returnlist;
            }
        }

        internal void StatusUpdated()
        {
            // If specified, add status to our status list
            if (IncludeTextInList)
            {
                // Appending before raising the event means handlers already find the new text at
                // the end of the list; a null text is added as is.
                StatusList.Add(StatusText);
            }

            // See if anyone registered for our status change
            if (statusChanged != null)
            {
                // Handlers run on the caller's thread before StatusUpdated returns.
                statusChanged(this);
            }
        }

        internal void ClearStatus()
        {
            StatusText = string.Empty;
            StatusList.Clear();
        }
    }
}
