using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    public static partial class UIService
    {
        /// <summary>
        /// The client's PMPro token editor, registered at start.
        /// </summary>
        public static Func<PMProToken[], PMProToken, bool, PMProToken> PMProAccountEditorHandler { get; set; }

        /// <summary>
        /// Edits <paramref name="token"/> against the other <paramref name="tokens"/>; null when cancelled.
        /// </summary>
        public static PMProToken ShowPMProAccountEditor(PMProToken[] tokens, PMProToken token, bool isNew)
        {
            return PMProAccountEditorHandler?.Invoke(tokens, token, isNew);
        }
    }
}
