using System;
using System.Linq;
using Client.Helpers;
using Gtk;

namespace Client.Views.Controls
{
    /// <summary>
    /// Level bar of a UI file showing how strong the password of its entry is, from 0 (none) to 4 (strong).
    /// </summary>
    public class PasswordStrengthEntry : LevelBar
    {
        private readonly Entry passwordEntry;

        public PasswordStrengthEntry(IntPtr raw, Entry passwordEntry) : base(BuilderHelper.Hold(raw))
        {
            this.passwordEntry = passwordEntry;
            this.MinValue = 0;
            this.MaxValue = 4;
            passwordEntry.Changed += (sender, args) => Update();
            Update();
        }

        /// <summary>
        /// One point each for 8+ characters, 12+ characters, mixed case, and digits with symbols
        /// (a digit or a symbol counts half).
        /// </summary>
        private static int GetStrength(string password)
        {
            if (string.IsNullOrEmpty(password))
                return 0;

            double score = 0;
            if (password.Length >= 8) score++;
            if (password.Length >= 12) score++;
            if (password.Any(char.IsUpper) && password.Any(char.IsLower)) score++;
            if (password.Any(char.IsDigit)) score += 0.5;
            if (password.Any(c => !char.IsLetterOrDigit(c))) score += 0.5;
            return (int)score;
        }

        private void Update()
        {
            this.Value = GetStrength(this.passwordEntry.Text);
        }
    }
}
