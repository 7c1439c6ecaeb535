/// <summary>
/// A server notice. OKType "url" opens OKContent as a link, "ui" opens the window named by
/// OKContent; IsRead is kept on the device.
/// </summary>
public class NoticeItem
{
    public string Id;
    public bool IsRead;
    public string DialogContent;
    public string OKType;
    public string OKContent;
}
