/*
 * Holds the settings for one terrain layer: its textures, tint, tiling, which curve sets its
 * weight (index), and those weight curves.
 */
using UnityEngine;

public class TTexture {

    public Texture2D texture { get; set; }
    public Color color { get; set; }
    public bool enableGrass { get; set; }
    public Texture2D bumpmap { get; set; }
    public bool useBump { get; set; }
    public Vector2 tilesize { get; set; }
    public int index { get; set; }
    public AnimationCurve heightCurve { get; set; }
    public AnimationCurve angleCurve { get; set; }

}
