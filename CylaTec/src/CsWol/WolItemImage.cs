namespace CsWol
{
    /// <summary>
    /// Image indexes of the subnet list's image list.
    /// </summary>
    public enum WolItemImage
    {
        Blank
    }
}
