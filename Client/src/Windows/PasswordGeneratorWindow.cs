/*
 * Builds a password from the ticked character sets in a modal dialog and exposes it through
 * Password. Generate runs once in the constructor and again on each Generate click. It joins the
 * chosen sets into one pool and draws each character on its own from a cryptographic generator.
 * The Use button shows only when the caller can take the password, and is enabled only when there
 * is one.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using Client.Helpers;
using Gtk;

namespace Client.Windows
{
    /// <summary>
    /// Generates random passwords of the chosen length and character sets.
    /// </summary>
    public class PasswordGeneratorWindow : BaseModalDialog
    {
        private const string Upper = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Lower = "abcdefghijklmnopqrstuvwxyz";
        private const string Digits = "0123456789";
        private const string Symbols = "!@#$%^&*()-_=+[]{};:,.?";

        [Builder.Object] private readonly SpinButton sbLength;
        [Builder.Object] private readonly CheckButton chkUpper;
        [Builder.Object] private readonly CheckButton chkLower;
        [Builder.Object] private readonly CheckButton chkDigits;
        [Builder.Object] private readonly CheckButton chkSymbols;
        [Builder.Object] private readonly Entry txtPassword;
        [Builder.Object] private readonly Button butUse;

        public PasswordGeneratorWindow(bool canUsePassword) : this(canUsePassword, BuilderHelper.CreateBuilder("Windows." + nameof(PasswordGeneratorWindow)))
        {
        }

        private PasswordGeneratorWindow(bool canUsePassword, Builder builder) : base(builder.GetObject("MainWidget").Handle)
        {
            builder.Autoconnect(this);
            BuilderHelper.Translate(this);

            this.butUse.Visible = canUsePassword;
            Generate();
        }

        public string Password => this.txtPassword.Text;

        private void Generate()
        {
            // Each pool character is equally likely, so a larger set weighs more: with upper case
            // and digits ticked, 26 of 36 draws give letters.
            var characters = (this.chkUpper.Active ? Upper : "") + (this.chkLower.Active ? Lower : "") + (this.chkDigits.Active ? Digits : "") + (this.chkSymbols.Active ? Symbols : "");
            // With no set ticked the password is empty instead of drawing from an empty pool; a
            // length of 0 also gives an empty password.
            this.txtPassword.Text = characters.Length == 0 ? string.Empty : new string(Enumerable.Range(0, this.sbLength.ValueAsInt).Select(_ => characters[RandomIndex(characters.Length)]).ToArray());
            this.butUse.Sensitive = this.txtPassword.Text.Length > 0;
        }

        /// <summary>
        /// Creates and disposes a new generator on each call, taking four random bytes.
        /// </summary>
        private static int RandomIndex(int count)
        {
            var bytes = new byte[4];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            // count must be positive, which Generate ensures by never calling this for an empty
            // pool. For example, bytes reading as 100 with a pool of 36 give index 100 % 36 = 28.
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)count);
        }

        private void OnGenerate(object sender, EventArgs args)
        {
            Generate();
        }
    }
}
