/*
 * Fills a list from the current user's personal certificate store when the dialog is built, and
 * keeps the chosen certificate's thumbprint for the caller. The store is opened read-only and
 * closed right after listing, so it is not held open while the dialog runs. OnOk copies the
 * selected row's thumbprint column into Thumbprint, which stays null unless Ok is answered.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Client.Helpers;
using Gtk;

namespace Client.Windows.Select
{
    /// <summary>
    /// Lists the certificates of the current user's personal store; Thumbprint holds the one
    /// picked with OK.
    /// </summary>
    public class SelectCertificateThumbprintWindow : BaseModalDialog
    {
        /// <summary>
        /// Third store column; only the thumbprint string is stored, not the certificate object.
        /// </summary>
        private const int COLUMN_THUMBPRINT = 2;

        [Builder.Object] private readonly TreeView tvCertificates;
        [Builder.Object] private readonly ListStore storeCertificates;

        public string Thumbprint { get; private set; }

        public SelectCertificateThumbprintWindow()
            : this(BuilderHelper.CreateBuilder("Windows.Select.SelectCertificateThumbprintWindow"))
        {
        }

        private SelectCertificateThumbprintWindow(Builder builder)
            : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 certificate in store.Certificates)
            {
                // The expiry date is shown as a short date in the current culture.
                storeCertificates.AppendValues(certificate.Subject, certificate.NotAfter.ToShortDateString(), certificate.Thumbprint);
            }
            store.Close();
        }

        private void OnOk(object sender, EventArgs args)
        {
            // With no certificate selected, OK does nothing.
            if (!tvCertificates.Selection.GetSelected(out TreeIter iter))
            {
                return;
            }

            Thumbprint = (string)storeCertificates.GetValue(iter, COLUMN_THUMBPRINT);
            Respond(ResponseType.Ok);
            // Hidden right after answering, once Thumbprint is set.
            Hide();
        }
    }
}
