using System;
using System.IO;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ErrorManager
    {
        /// <summary>
        /// Accepts the errors a data source meets when its store cannot be reached or read (files,
        /// network, sign-in, XML); others are faults of the program and are left to the caller.
        /// </summary>
        public static bool HandleError(Exception e)
        {
            return e is IOException || e is UnauthorizedAccessException || e is WebException || e is InvalidOperationException
                || e is RDMSLoginException || e is UserCancelConnectionException;
        }
    }
}
