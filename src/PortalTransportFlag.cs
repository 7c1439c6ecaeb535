/// <summary>
/// Pair: a portal that pieces fall through, from a cell into another. Transporter: a cell of a
/// conveyor belt that carries its piece on to the next cell after each step.
/// </summary>
public enum PortalTransportFlag
{
    Pair,
    Transporter,
}
