/// <summary>
/// A link from one cell to another: a portal pair or one step of a conveyor belt.
/// </summary>
public class Portal
{
    public PortalTransportFlag flag;
    public Position from;
    public Position to;
    // A stopped belt neither moves its pieces nor animates.
    public bool bStoped;
    public bool bProcessed;
}
