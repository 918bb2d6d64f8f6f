/*
 * Finds the grid cells, or grid-line crossings, that a line segment between two points touches.
 * determineTouchedTiles takes float endpoints, walks one column at a time along the longer axis
 * and adds a second row whenever the line crosses a row boundary inside that column. raytrace and
 * BresenhamLine take integer cells and step with an integer error term. getGrids returns crossing
 * points on tile lines rather than cells. The methods are independent of each other; only
 * BresenhamLine uses the private Swap helper.
 */
using System.Collections.Generic;
using UnityEngine;







public class InterceptLineGrids
{
    public static List<Vector2> determineTouchedTiles(Vector2 p0, Vector2 p1)
    {
        var result = new List<Vector2>();
        float x0 = p0.x, y0 = p0.y, x1 = p1.x, y1 = p1.y;

        // Swapping axes for steep lines keeps slope at or below 1, so each column can cross at
        // most one extra row.
        bool switched = Mathf.Abs(y1 - y0) > Mathf.Abs(x1 - x0);
        if (switched)
        {
            // Swap axes (for Y dominant lines)
            x0 = p0.y; y0 = p0.x;
            x1 = p1.y; y1 = p1.x;
        }

        // Reordering makes the walk run left to right, so results may start from p1 rather than
        // p0.
        if (x0 > x1)
        {
            // Swap start and end arguments
            var x_s = x0;
            var y_s = y0;
            x0 = x1;
            x1 = x_s;
            y0 = y1;
            y1 = y_s;
        }

        var run = x1 - x0;
        var rise = y1 - y0;
        float slope = Mathf.Abs(rise / run);
        var y_step = y1 > y0 ? 1 : -1;


        for (int x = Mathf.FloorToInt(x0); x < Mathf.Ceil(x1); x += 1)
        {
            float y = (y0 + y_step * slope * (x - x0));

            var dont_add = false;

            // in the case of y hitting the edge, the start point needs to adjust
            if (x == Mathf.FloorToInt(x0))
            {
                // In the first column y is extrapolated back to the column's left edge; if that
                // lands in a different row than y0, e.g. x0=3.5, y0=2.1, slope 0.5 gives y=1.85,
                // row 1 is skipped and row 2 is added by the crossing check below.
                dont_add = (int)y == (int)y0 ? false : true;
            }

            if (!dont_add)
            {
                if (!switched)
                {
                    result.Add(new Vector2(x, Mathf.FloorToInt(y)));
                }
                else
                {
                    result.Add(new Vector2(Mathf.FloorToInt(y), x));
                }
            }

            // This is the distance from y to the next row boundary in the direction of travel; y
            // grows by slope across the column, so a boundary closer than slope is crossed within
            // it.
            float intersect_dist_y = y_step > 0 ? (Mathf.Ceil(y) - y) : (y - Mathf.Floor(y));

            if (intersect_dist_y < slope)
            {
                // second cell crossed
                var y_ad = Mathf.FloorToInt(y) + y_step;
                // This keeps the extra row within the endpoints' row range, so the last column
                // doesn't spill past the end row.
                if (y_ad >= Mathf.Min((int)y0, (int)y1) && y_ad <= Mathf.Max((int)y0, (int)y1))
                {
                    if (!switched)
                    {
                        result.Add(new Vector2(x, y_ad));
                    }
                    else
                    {
                        result.Add(new Vector2(y_ad, x));
                    }
                }
            }
        }
        

        return result;
    }

    public static List<Vector2> raytrace(int x0, int y0, int x1, int y1)
    {
        var result = new List<Vector2>();
        
        int dx = Mathf.Abs(x1 - x0);
        int dy = Mathf.Abs(y1 - y0);



        int x = x0, y = y0;
        // Each step moves only one axis, so the line visits 1 + dx + dy cells, e.g. (0,0) to (2,1)
        // gives (0,0),(1,0),(1,1),(2,1).
        int n = 1 + dx + dy;
        int x_inc = (x1 > x0) ? 1 : -1;
        int y_inc = (y1 > y0) ? 1 : -1;
        int error = dx - dy;

        dx *= 2;
        dy *= 2;

        for (; n > 0; --n)
        {
            result.Add(new Vector2(x, y));

            // When error is 0, the step is taken in y.
            if (error > 0)
            {
                x += x_inc;
                error -= dy;
            }
            else
            {
                y += y_inc;
                error += dx;
            }
        }

        return result;
    }

    public static List<Vector2> getGrids(int x0, int y0, int x1, int y1, int tile_width = 1)
    {
        var result = new List<Vector2>();
        
        int startx = tile_width * ((x0 + tile_width - 1) / tile_width); // ceil(x0)
        int endx = tile_width * x1 / tile_width;                        // floor(x1)
        int starty = tile_width * ((y0 + tile_width - 1) / tile_width); // ceil(y0)
        int endy = tile_width * y1 / tile_width;                        // floor(y1)

        var slope = ((y1 - y0) * 1.0f) / (x1 - x0);
        var g = 1 / slope;

        // The loops only count upward, so a descending axis yields no crossings; with tile_width
        // 1, (0,0) to (2,1) gives (0,0),(1,0.5),(2,1) and then (0,0),(2,1), repeating corner
        // points.
        for (int x = startx; x <= endx; x += tile_width)
        {
            result.Add(new Vector2(x, slope*(x-x0) + y0));
        }
        for (int y = starty; y <= endy; y += tile_width)
        {
            result.Add(new Vector2(g * (y-y0) + x0, y));
        }

        return result;
    }

    //Bresenham in comparison
    public static List<Vector2> BresenhamLine(int x0, int y0, int x1, int y1)
    {
        var returnPixels = new List<Vector2>();
        bool steep = Mathf.Abs(y1 - y0) > Mathf.Abs(x1 - x0);
        if (steep)
        {
            Swap(ref x0, ref y0);
            Swap(ref x1, ref y1);
        }
        if (x0 > x1)
        {
            Swap(ref x0, ref x1);
            Swap(ref y0, ref y1);
        }
        int deltaX = x1 - x0;
        int deltaY = Mathf.Abs(y1 - y0);
        int error = 0;
        int ystep;
        int y = y0;
        if (y0 < y1)
        {
            ystep = 1;
        }
        else
        {
            ystep = -1;
        }
        // There is one cell per major-axis column, deltaX + 1 in all; the minor axis steps once
        // the accumulated error reaches half of deltaX.
        for (int x = x0; x <= x1; x++)
        {
            if (steep)
            {
                returnPixels.Add(new Vector2(y, x));
            }
            else
            {
                returnPixels.Add(new Vector2(x, y));
            }
            error += deltaY;
            if (2 * error >= deltaX)
            {
                y += ystep;
                error -= deltaX;
            }
        }

        return returnPixels;
    }

    static void Swap(ref int x, ref int y)
    {
        int t = x;
        x = y;
        y = t;
    }
}
