// Stand-in for MegaFiers' MegaBend: the bend settings (angle, region) that the card animations drive; no mesh is bent.
public class MegaBend : MegaModifier
{
    public float angle;
    public bool doRegion;
    public float from;
    public float to;
}
