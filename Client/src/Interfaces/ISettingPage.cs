namespace Client.Interfaces
{
    /// <summary>
    /// A page of a settings or entry editor; the editor saves every page on OK.
    /// </summary>
    public interface ISettingPage
    {
        /// <summary>
        /// Writes the page into its object; false keeps the editor open.
        /// </summary>
        bool Save();
    }
}
