namespace Client.Interfaces
{
    /// <summary>
    /// A page told by the entry editor of the options other pages signal through OptionChangeManager.
    /// </summary>
    public interface IOptionChangeAware
    {
        void OptionChanged(string optionName, object option);
    }
}
