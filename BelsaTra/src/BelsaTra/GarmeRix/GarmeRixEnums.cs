namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// What a FullNameInfoTip takes its size from.
    /// </summary>
    public enum ResizeModeInfoTip
    {
        ResizeToParent,
        ResizeToDataTemplate,
        ResizeToSingleLineTextBlock,
        ResizeToMultiLineTextBlock
    }

    public enum ESizeOfListItem
    {
        TwoLine
    }
}
