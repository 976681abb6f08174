// Stand-in for OutlineColor (the outline effect's colour choice).
public enum OutlineColor
{
    Blue_Color,
}
