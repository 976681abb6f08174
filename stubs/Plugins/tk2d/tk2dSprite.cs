// Stand-in for tk2dSprite (2D Toolkit): a sprite; only its colour is kept.
public class tk2dSprite : tk2dBaseSprite
{
}
