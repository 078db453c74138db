/*
 * Holds shared, writable static tuning values for ingredients: horizontal forces with a
 * multiplier, vertical force and gravity ranges, and a list of floats.
 */
using System.Collections.Generic;

public class IngredientDefines
{
    public static float[] forceX = { 0, 1, 2, 3, 4, 5 };
    public static float forceXmulti = 1;
    public static YATAI.RangeFloat forceYRange = new YATAI.RangeFloat(8, 15);
    public static YATAI.RangeFloat gravityRange = new YATAI.RangeFloat(1, 2);
    public static List<float> forceXList = new List<float>();
}
