namespace qualelia.View.Utility.Enums
{
    public enum FileSortMode
    {
        AlphabeticAscending,
        AlphabeticDescending,
        TimeModifiedAscending,
        TimeModifiedDescending,
        TimeCreatedAscending,
        TimeCreatedDescending
    }

    public enum ButtonSize
    {
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// HighlightAndIndicator combines the two other styles.
    /// </summary>
    public enum GridSelectedRowDisplayStyle
    {
        Highlight,
        Indicator,
        HighlightAndIndicator
    }

    public enum PathMode
    {
        Static,
        Dynamic,
        MonitorFolder
    }
}
