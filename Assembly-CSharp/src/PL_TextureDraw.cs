/*
 * Builds a 512×512 ground texture for the area around a room, working on the XZ plane. The
 * constructor derives two rectangles from the room bounds: an outer textured area (texmin to
 * texmax) and an inner room area (roommin to roommax) grown by 0.5 on each side. It also loads
 * four tile textures from Resources. Get first tiles grass over the whole image, then tiles the
 * block texture into the inner rectangle, and finally uploads the result. Every world-to-pixel
 * step goes through ProjectionToTexture against texmin and texmax, so those public corners must
 * not change between construction and drawing.
 */
using System.Collections.Generic;
using HomeTypeCore;
using UnityEngine;

public class PL_TextureDraw
{
    /// <summary>
    /// Margins used to grow the room into the outer textured area. The first use subtracts them per
    /// side, while the final corners come from Bounds.Expand at the end of the constructor.
    /// </summary>
    private float stretchWidth = 8;
    private float stretchHeight = 8;

    /// <summary>
    /// Per-side margin of the inner rectangle that Get covers with the block texture.
    /// </summary>
    private float roomWidth = 0.5f;
    private float roomHeight = 0.5f;

    /// <summary>
    /// For a 12-unit-wide outer area, rate = 512 / 12 ≈ 42.7 pixels per world unit.
    /// </summary>
    private int fixWidth = 512; //计算材质缩放比例的参考基准
    
    /// <summary>
    /// Pixel size of the generated texture; ProjectionToTexture maps the outer area onto 0..512 on
    /// both axes.
    /// </summary>
    private int imageWidth = 512;
    private int imageHeight = 512;
    
    private float width;
    private float height;
    private Bounds roomBounds;
    /// <summary>
    /// Copy of the room bounds grown by Expand(0.5, 0, 0.5), so each X and Z side moves out by
    /// 0.25.
    /// </summary>
    private Bounds roomBoudsExpand;
    /// <summary>
    /// Outer area corners in world X,Z; they define pixel (0,0) and pixel (512,512) for all
    /// projections.
    /// </summary>
    public Vector2 texmin;
    public Vector2 texmax;
    /// <summary>
    /// Inner rectangle corners: the room grown by roomWidth and roomHeight on each side.
    /// </summary>
    public Vector2 roommin;
    public Vector2 roommax;

    /// <summary>
    /// Each entry is read by DrawRoad as a segment from element 0 to element 1.
    /// </summary>
    public List<Vector3[]> allEntryDoors;
    private float rate;

    private string grassName = "Testures/grass";
    private string spallName = "Testures/spall";
    private string blockName = "Testures/block";
    private string roadName = "Testures/road";

    private Texture2D grassTex;
    private Texture2D spallTex;
    private Texture2D roadTex;
    private Texture2D blockTex;

    public PL_TextureDraw(Bounds room)
    {
        // Provisional values; the constructor replaces them from the expanded bounds before it
        // returns.
        texmin = new Vector2(room.min.x - stretchWidth, room.min.z - stretchHeight);
        texmax = new Vector2(room.max.x + stretchWidth, room.max.z + stretchHeight);

        // Example: for a room from x = 0 to 4, the inner rectangle spans x = -0.5 to 4.5.
        roommin = new Vector2(room.min.x - roomWidth, room.min.z - roomHeight);
        roommax = new Vector2(room.max.x + roomWidth, room.max.z + roomHeight);

        // Each field is null if the resource is missing or is not a Texture2D, and FillImage reads
        // width and height from it without a check.
        grassTex = Resources.Load(grassName) as Texture2D;
        spallTex = Resources.Load(spallName) as Texture2D;
        roadTex = Resources.Load(roadName) as Texture2D;
        blockTex = Resources.Load(blockName) as Texture2D;

        roomBounds = room;
        // Bounds is a struct, so this copy and the Expand on the parameter below leave roomBounds
        // unchanged.
        roomBoudsExpand = room;
        roomBoudsExpand.Expand(new Vector3(0.5f, 0, 0.5f));

        // Bounds.Expand adds the vector to the total size, so each X and Z side moves out by 4.
        // For the room from 0 to 4, this gives texmin.x = -4 and texmax.x = 8.
        room.Expand(new Vector3(stretchWidth, 0, stretchHeight));

        texmin = new Vector2(room.min.x, room.min.z);
        texmax = new Vector2(room.max.x, room.max.z);


        width = room.size.x;
        height = room.size.z;

        // Uses the expanded size, so the divisor is the outer width, not the room width.
        rate = fixWidth / room.size.x;
    }

    public Vector3 Scale
    {
        // Divides each outer span by 10 and negates X and Z. A 12-unit span gives -1.2.
        get { return new Vector3(-(texmax.x - texmin.x) / 10, 1, -(texmax.y - texmin.y) / 10); }
    }

    public Texture2D Get()
    {
        Texture2D tex = new Texture2D(imageWidth, imageHeight, TextureFormat.RGBA32, true);
        // Order matters: the grass fill covers the whole image first, and the block fill then
        // overwrites only the inner rectangle.
        FillImage(tex, grassTex);
        // Example: with texmin.x = -4 and texmax.x = 8, roommin.x = -0.5 projects to (3.5 / 12) ×
        // 512 = 149. roommax.x = 4.5 projects to 362.
        FillImage(tex, roommin, roommax, blockTex);
        // Apply(true, true) rebuilds the mipmaps and makes the texture no longer readable, so no
        // SetPixels or GetPixels may follow on this texture.
        tex.Apply(true, true);
        return tex;
    }

    private void FillColor(Texture2D tex, Color color)
    {
        // The block holds width × height copies of one colour; since every entry is equal, the
        // loop order does not matter.
        Color[] colors = GetColorBlock(imageWidth, imageHeight, color);
        tex.SetPixels(0, 0, imageWidth, imageHeight, colors);
    }

    private void FillColor(Texture2D tex, Vector2 min, Vector2 max, Color color)
    {
        // Both corners are truncated to whole pixels, so the filled width is the difference of the
        // truncated values.
        min = ProjectionToTexture(texmin, texmax, min);
        max = ProjectionToTexture(texmin, texmax, max);
        int w = (int) (max.x - min.x);
        int h = (int) (max.y - min.y);
        Color[] colors = GetColorBlock(w, h, color);
        tex.SetPixels((int) min.x, (int) min.y, w, h, colors);
    }

    //铺满整个图片
    private void FillImage(Texture2D tex, Texture2D source)
    {
        int sw = source.width;
        int sh = source.height;
        // GetPixels returns rows bottom to top, so sourceColors has sw × sh entries and can be
        // passed straight to SetPixels for a full tile.
        Color[] sourceColors = source.GetPixels();

        int dw = tex.width;
        int dh = tex.height;

        // Integer division: a 128-pixel tile gives 4 × 4 tiles on 512. A source wider than the
        // target gives 0, and nothing is drawn. Any leftover strip narrower than a tile keeps its
        // earlier pixels.
        int countx = dw / sw;
        int county = dh / sh;

        for (int i = 0; i < countx; i++)
        {
            for (int j = 0; j < county; j++)
            {
                tex.SetPixels(i * sw, j * sh, sw,sh, sourceColors);
            }
        }
    }
    //铺满指定区域
    private void FillImage(Texture2D tex, Vector2 min, Vector2 max, Texture2D source)
    {
        
        int sw = source.width;
        int sh = source.height;
        Color[] sourceColors = source.GetPixels();
        //查找像素位置
        min = ProjectionToTexture(texmin, texmax, min);
        max = ProjectionToTexture(texmin, texmax, max);

        // Tile counts are kept fractional so that the loops below also run for a last partial
        // tile. For example, a 213-pixel span with 128-pixel tiles gives 1.66, so i takes 0 and 1.
        float sw_w = (max.x - min.x) / sw;
        float sh_h = (max.y - min.y) / sh;
        for (int i = 0; i < sw_w; i++)
        {
            for (int j = 0; j < sh_h; j++)
            {
                int fx = (i * sw) + (int)min.x;
                int fy = (j * sh) + (int)min.y;

                // Overshoot of this tile past the right edge. Example: with min.x = 149 and max.x
                // = 362, the tile at i = 1 starts at fx = 277, so _w = 277 + 128 - 362 = 43 and
                // the tile is trimmed to 85 pixels.
                int _w = (int)(fx + sw - max.x);
                int _h = (int)(fy + sh - max.y);

                int w = _w > 0 ? sw - _w : sw;
                int h = _h > 0 ? sh - _h : sh;

                // The trimmed part is taken from the bottom-left corner of the source tile, so
                // partial tiles repeat the start of the pattern.
                Rect rect = new Rect(0,0,w,h);
                tex.SetPixels(
                    (i*sw) + (int)min.x,
                    (j*sh) + (int)min.y,
                    w, h,
                    GetImagePart(sourceColors, sw,sh,rect)
                    ); 
            }
        }
    }
    
    private Color[] AdjustColorBlock(Color[] colors, int sw, int sh, int w, int h)
    {
        //裁剪后是放大
        if (w * h >= colors.Length)
            return colors;
        //缩小
        List<Color> cs = new List<Color>();
        // Otherwise the result is (sh - h) consecutive runs of (sw - w) colours, taken from the
        // start of the flat array.
        int xnum = sw - w;
        int ynum = sh - h;

        List<Color> lists = new List<Color>();
        lists.AddRange(colors);

        for (int i = 0; i < ynum; i++)
        {
            cs.AddRange(lists.GetRange(i * xnum, xnum));
        }

        return cs.ToArray();
    }

    //绘制道路
    private void DrawRoad(Texture2D tex, List<Vector3[]> allEntryDoors)
    {
        if (allEntryDoors != null && allEntryDoors.Count > 0)
        {
            foreach (var ed in allEntryDoors)
            {
                Vector3 p1 = ed[0];
                Vector3 p2 = ed[1];

                // The cross product with up gives a horizontal vector perpendicular to the door
                // segment and of the same length. For p1 = (0,0,0) and p2 = (2,0,0) it is (0,0,2).
                Vector3 dir = Vector3.Cross((p2 - p1), Vector3.up);
                
                Debug.LogError(dir);

                // In the same example, d = (0,0,4) + (2,0,0) = (2,0,4). The box below then
                // measures 2 along the door and 4 across it.
                Vector3 d = dir * 2 + (p2 - p1);
                
                Debug.LogError(d);
                
                Bounds b = new Bounds((p2 + p1) * 0.5f, new Vector3(Mathf.Abs(d.x), 0, Mathf.Abs(d.z)));
                // Shifts the box centre away from the door midpoint along the perpendicular, with
                // distance argument 1.
                b.center = HomeTypeCore.Utility.MovePointAlongDir(b.center, dir, 1);

                Vector2 min = new Vector2(b.min.x, b.min.z);
                Vector2 max = new Vector2(b.max.x, b.max.z);

                // The road tiles go through the same projection and clipping as the block fill.
                FillImage(tex, min, max, roadTex);
            }
        }
    }

    private Vector2 ProjectionToTexture(Vector2 min, Vector2 max, Vector2 p)
    {
        // Linear map from world X,Z to pixels, truncated to integers. Points outside min..max give
        // pixels outside 0..512.
        float x = (p.x - min.x) / (max.x - min.x) * imageWidth;
        float y = (p.y - min.y) / (max.y - min.y) * imageHeight;
        return new Vector2((int)x, (int)y);
    }

    private Color[] GetColorBlock(int width, int height, Color color)
    {
        List<Color> l = new List<Color>();
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                l.Add(color);
            }
        }
        return l.ToArray();
    }

    public static Vector3 To3D(Vector2 p)
    {
        return new Vector3(p.x, 0, p.y);
    }

    public static Vector2 To2D(Vector3 p)
    {
        return new Vector2(p.x, p.z);
    }
    
    public static Color[] GetImagePart(Texture2D tex, Rect rect)
    {
        int sw = tex.width;
        int sh = tex.height;
        
        // Reads the whole texture; this needs a readable texture.
        Color[] sourceColors = tex.GetPixels();

        return GetImagePart(sourceColors, sw, sh, rect);
    }
    
    public static Color[] GetImagePart(Color[] source, int width, int height, Rect rect)
    {
        // A rect covering the full size returns the same array, not a copy, so the caller shares
        // it with the source.
        if (rect.width == width && rect.height == height)
        {
            return source;
        }
        
        List<Color> all = new List<Color>();
        all.AddRange(source);

        List<Color> final = new List<Color>();
        
        // Rows are read bottom-up at offset width × row + x. Example: for width 128 and rect
        // (0,0,85,128), this takes 85 colours from each of rows 0 to 127.
        for (int j = (int) rect.y; j < rect.y + rect.height; j++)
        {
            List<Color> l = all.GetRange((int) ((width * j) + rect.x), (int) rect.width);
            final.AddRange(l);
        }
        return final.ToArray();
    }


}
