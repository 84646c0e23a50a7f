/*
 * Shows and edits the credit card fields of a connection's data entry in a grid built from a named
 * builder resource. The constructor binds the builder widgets and attaches show/hide toggles to
 * the sensitive entries. It then adds the date format hint to the two date labels, copies the
 * stored values into the form through LoadSettings, and only after that subscribes to the date
 * entries' Changed events. Save copies the form back when the entry's type list includes a credit
 * card, and otherwise blanks most stored card fields; it returns true either way.
 */
using System;
using System.Linq;
using Client.Helpers;
using Client.Interfaces;
using Client.Views.Controls;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Resources;
using GLib;
using Gtk;
using Daldevel.Utils;

namespace Client.Views.Connections.DataEntrySettings
{
    [EditorForTypeDescriptor(typeof(DataEntryCreditCardConnectionTypeDescriptor))]
    public class CreditCardEntrySettingsView : Grid, ISettingPage
    {
        /// <summary>
        /// These are suggestions for the card type combo, which has its own entry; Save stores
        /// whatever text that entry holds, so a type outside this list is kept as typed.
        /// </summary>
        private static readonly string[] CREDIT_CARD_TYPES = new string[] { "American Express", "Diner's Club", "Discover", "JCB", "MasterCard", "Visa" };

#pragma warning disable 649, 169
        /// <summary>
        /// Fields marked Builder.Object are filled by builder.Autoconnect from the widget with the
        /// same id, and they are null before that call, which is why the constructor runs it first.
        /// </summary>
        [Builder.Object] private readonly Entry txtCardOwner;
        [Builder.Object] private readonly ComboBox cbCardType;
        [Builder.Object] private readonly ListStore cardTypeStore;
        [Builder.Object] private readonly Button butVisibility;
        [Builder.Object] private readonly Image imgVisibility;
        [Builder.Object] private readonly Entry txtCardNumber;
        [Builder.Object] private readonly Label lblValidFrom;
        [Builder.Object] private readonly Entry txtValidFromMonth;
        [Builder.Object] private readonly Entry txtValidFromYear;
        [Builder.Object] private readonly Label lblExpiration;
        [Builder.Object] private readonly Entry txtExpirationMonth;
        [Builder.Object] private readonly Entry txtExpirationYear;
        [Builder.Object] private readonly Entry txtCVC;
        [Builder.Object] private readonly Entry txtPIN;
        [Builder.Object] private readonly Entry txtPassword;
        [Builder.Object] private readonly Entry txtVerifiedBy;
        [Builder.Object] private readonly Entry txtSecureCode;
        [Builder.Object] private readonly Entry txtBank;
        [Builder.Object] private readonly Entry txtCustomerServicePhone;
        [Builder.Object] private readonly Entry txtInternationalServicePhone;
        [Builder.Object] private readonly SizeGroup sgVisibility;
#pragma warning restore 649, 169

        /// <summary>
        /// LoadSettings reads this connection, Save writes it, and every show/hide toggle is given
        /// it.
        /// </summary>
        private readonly Connection connection;

        public CreditCardEntrySettingsView(Connection connection) : this(connection, BuilderHelper.CreateBuilder("Views.Connections.DataEntrySettings.CreditCardEntrySettingsView"))
        {
        }

        /// <summary>
        /// Passing the handle of the builder's MainWidget to the Grid base makes this object wrap
        /// that widget instead of creating a new grid.
        /// </summary>
        private CreditCardEntrySettingsView(Connection connection, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.connection = connection;

            // Each toggle binds one builder button to one or two entries, so the month and year of
            // a date share a button; the toggle objects are not kept in fields.
            new PasswordVisibilityButton(builder.GetObject("butVisibilityCardNumber").Handle, txtCardNumber) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilityValid").Handle, txtValidFromMonth, txtValidFromYear) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilityExpiration").Handle, txtExpirationMonth, txtExpirationYear) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilityValidation").Handle, txtCVC) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilityPin").Handle, txtPIN) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilityPassword").Handle, txtPassword) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilityVerifiedBy").Handle, txtVerifiedBy) { Connection = this.connection };
            new PasswordVisibilityButton(builder.GetObject("butVisibilitySecureCode").Handle, txtSecureCode) { Connection = this.connection };

            // Appends the localized format hint in parentheses to each date label's existing text.
            this.lblValidFrom.Text += $" ({UIResources.lblCreditCardDateFormat})";
            this.lblExpiration.Text += $" ({UIResources.lblCreditCardDateFormat})";

            // Loading comes before the Changed subscriptions below, so filling the date entries
            // here does not call OnDateChanged.
            LoadSettings();

            this.txtValidFromMonth.Changed += OnDateChanged;
            this.txtValidFromYear.Changed += OnDateChanged;
            this.txtExpirationMonth.Changed += OnDateChanged;
            this.txtExpirationYear.Changed += OnDateChanged;
        }

        public bool Save()
        {
            // Both lines run before the type check, so every save clears UnsafeCreditCardPin and
            // sets CreditCardHideSensitive, whichever branch follows.
            this.connection.DataEntry.UnsafeCreditCardPin = string.Empty;
            this.connection.DataEntry.CreditCardHideSensitive = true;

            // FirstOrDefault returns null when no type info in the list has the CreditCard type,
            // so this branch is taken only when the data entry has no credit card type at all.
            if (connection.DataEntry.ConnectionTypeInfos.FirstOrDefault(x => x.DataEntryConnectionType == DataEntryConnectionType.CreditCard) == null)
            {
                // Blanks the owner, number, security code, expiration, type and PIN without
                // reading the form, then reports success; the valid-from, password, verified-by,
                // secure code, bank and phone values keep what they held.
                connection.DataEntry.CreditCardOwner = string.Empty;
                connection.DataEntry.CreditCardNumber = string.Empty;
                connection.DataEntry.CreditCardSecurity = string.Empty;
                connection.DataEntry.CreditCardExpirationMonth = string.Empty;
                connection.DataEntry.CreditCardExpirationYear = string.Empty;
                connection.DataEntry.CreditCardType = string.Empty;
                connection.DataEntry.CreditCardPin = string.Empty;
                return true;
            }

            // Each form value is copied as raw text, with no check on the number, month or year,
            // so the stored values are exactly what the fields show.
            this.connection.DataEntry.CreditCardOwner = this.txtCardOwner.Text;
            // The card type comes from the combo's entry text rather than from the active row,
            // which is how a typed value outside CREDIT_CARD_TYPES gets saved.
            this.connection.DataEntry.CreditCardType = this.cbCardType.Entry.Buffer.Text;
            this.connection.DataEntry.CreditCardNumber = this.txtCardNumber.Text;
            this.connection.DataEntry.CreditCardValidFromMonth = this.txtValidFromMonth.Text;
            this.connection.DataEntry.CreditCardValidFromYear = this.txtValidFromYear.Text;
            this.connection.DataEntry.CreditCardExpirationMonth = this.txtExpirationMonth.Text;
            this.connection.DataEntry.CreditCardExpirationYear = this.txtExpirationYear.Text;
            this.connection.DataEntry.CreditCardSecurity = this.txtCVC.Text;
            this.connection.DataEntry.CreditCardPin = this.txtPIN.Text;
            this.connection.DataEntry.CreditCardPassword = this.txtPassword.Text;
            this.connection.DataEntry.CreditCardVerifiedBy = this.txtVerifiedBy.Text;
            this.connection.DataEntry.CreditCardSecureCode = this.txtSecureCode.Text;
            this.connection.DataEntry.CreditCardIssuingBank = this.txtBank.Text;
            this.connection.DataEntry.CreditCardCustomerServicePhone = this.txtCustomerServicePhone.Text;
            this.connection.DataEntry.CreditCardInternationalServicePhone = this.txtInternationalServicePhone.Text;

            return true;
        }

        /// <summary>
        /// Called only from the constructor; each call appends the six card types to cardTypeStore
        /// again, so a second call would list them twice.
        /// </summary>
        private void LoadSettings()
        {
            CREDIT_CARD_TYPES.ForEach(value => { cardTypeStore.AppendValues(value); });

            this.txtCardOwner.Text = this.connection.DataEntry.CreditCardOwner;
            // Setting the combo's entry text shows the stored type even when it matches none of
            // the listed rows.
            this.cbCardType.Entry.Buffer.Text = this.connection.DataEntry.CreditCardType;
            this.txtCardNumber.Text = this.connection.DataEntry.CreditCardNumber;
            this.txtValidFromMonth.Text = this.connection.DataEntry.CreditCardValidFromMonth;
            this.txtValidFromYear.Text = this.connection.DataEntry.CreditCardValidFromYear;
            this.txtExpirationMonth.Text = this.connection.DataEntry.CreditCardExpirationMonth;
            this.txtExpirationYear.Text = this.connection.DataEntry.CreditCardExpirationYear;
            this.txtCVC.Text = this.connection.DataEntry.CreditCardSecurity;
            this.txtPIN.Text = this.connection.DataEntry.CreditCardPin;
            this.txtPassword.Text = this.connection.DataEntry.CreditCardPassword;
            this.txtVerifiedBy.Text = this.connection.DataEntry.CreditCardVerifiedBy;
            this.txtSecureCode.Text = this.connection.DataEntry.CreditCardSecureCode;
            this.txtBank.Text = this.connection.DataEntry.CreditCardIssuingBank;
            this.txtCustomerServicePhone.Text = this.connection.DataEntry.CreditCardCustomerServicePhone;
            this.txtInternationalServicePhone.Text = this.connection.DataEntry.CreditCardInternationalServicePhone;
        }

        private void OnDateChanged(object sender, EventArgs args)
        {
        }
    }
}
