/*
 * Looks up suppressed messages by enum value. Each SuppressableMessages member converts to an
 * integer ID, which is matched against Message.ID in a list the caller passes in. The lookup gives
 * whether that message is suppressed and which dialog result was stored for it.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.TalvelixClientCommon.DataModel
{
    public static class MessageHelper
    {
        /// <summary>
        /// The members take implicit values starting at None = 0, so Online is 6. The aliases reuse
        /// these values, so either name matches the same stored ID. Inserting a member before
        /// Online would shift every later number and stop matching IDs already saved.
        /// </summary>
        public enum SuppressableMessages
        {
            None,
            LoginSuccess,
            CurrentlyLoggedIn,
            LogoutSuccess,
            NewVersionModification,
            Offline,
            Online,
            // Names used by the RTD server for the same stored IDs.
            LoginSuccessful = LoginSuccess,
            LoginAlreadyLoggedIn = CurrentlyLoggedIn,
            LogoutSuccessful = LogoutSuccess,
            VersionChange = NewVersionModification,
            OffLineReminder = Offline,
            ConnectionRestored = Online
        }

        public static bool IsMessageSuppressed(List<Message> suppressedMessages, SuppressableMessages message)
        {
            bool suppressMessage = false;
            if (suppressedMessages != null)
            {
                // Convert.ToInt32 turns the enum into its number; for example, Offline becomes 5.
                // Any entry with that ID counts as a match.
                List<Message> foundMessages = suppressedMessages.FindAll(delegate(Message messageToFind) { return messageToFind.ID == Convert.ToInt32(message); });
                suppressMessage = foundMessages.Count > 0;
            }
            return suppressMessage;
        }

        public static int GetSuppressedResult(List<Message> suppressedMessages, SuppressableMessages message)
        {
            // Returns 0 when the list is null or has no match, which cannot be told apart from a
            // stored result of 0. If there are duplicates, the first entry in list order wins.
            int modalResult = 0;
            if (suppressedMessages != null)
            {
                List<Message> foundMessages = suppressedMessages.FindAll(delegate(Message messageToFind) { return messageToFind.ID == Convert.ToInt32(message); });
                if (foundMessages.Count > 0)
                {
                    modalResult = foundMessages[0].DialogResult;
                }
            }
            return modalResult;
        }

        public const string MSG_LOGIN_SUCCESS = "You have been successfully logged in.";
        public const string MSG_CURRENTLY_LOGGED_IN = "You are currently logged in.";
        public const string MSG_LOGOUT_SUCCESS = "You have been successfully logged out.";
        public const string MSG_NOT_CURRENTLY_LOGGED_IN = "You are not currently logged in.";

	}
}
