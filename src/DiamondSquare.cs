using UnityEngine;

/// <summary>
/// Diamond-square heightmap on a (2^scale + 1) square grid whose edges wrap so the result tiles.
/// </summary>
public class DiamondSquare
{
    public static Texture2D CreateTexture(int scale, System.Random random = null)
    {
        if (random == null)
        {
            random = new System.Random();
        }

        float[,] map = Create(scale, random);
        // Must match the grid size Create uses; scale 3 gives 9 by 9.
        int rowSize = (int)Mathf.Pow(2, scale) + 1;
        Texture2D tex = new Texture2D(rowSize, rowSize);
        // Repeat wrap suits the wrapped edges Create produces.
        tex.wrapMode = TextureWrapMode.Repeat;

        Color[] pixels = new Color[rowSize * rowSize];
        for (int y = 0; y < rowSize; y++)
        {
            for (int x = 0; x < rowSize; x++)
            {
                // The array is row-major by y, while the map is indexed [x, y].
                pixels[y * rowSize + x] = new Color(map[x, y], map[x, y], map[x, y]);
            }
        }

        tex.SetPixels(pixels);
        tex.Apply();

        return tex;
    }

    //scale: (1 = 3x3, 2 = 5x5, 3 = 9x9 ... )
    public static float[,] Create(int scale, System.Random random = null, float height = .5f)
    {
        if (random == null)
        {
            random = new System.Random();
        }

        float roughness = .5f;

        int rowSize = (int)Mathf.Pow(2, scale) + 1;
        float[,] map = new float[rowSize, rowSize];

        //initialize corners
        map[0, 0] = height;
        map[0, rowSize - 1] = height;
        map[rowSize - 1, 0] = height;
        map[rowSize - 1, rowSize - 1] = height;

        // Side lengths halve each pass, for example 8, 4, 2 for scale 3, until every cell is set.
        for (int length = rowSize - 1; length >= 2; length /= 2)
        {
            int half = length / 2;

            //SQUARE STEP
            //for each square in the map, calculate the midpoint by averaging the
            //corner's values and add a random amount

            for (int x = 0; x < rowSize - 1; x += length)
            {
                for (int y = 0; y < rowSize - 1; y += length)
                {
                    float avg = map[x, y] + map[x + length, y] + map[x, y + length] + map[x + length, y + length];
                    // A negative corner sum is clamped to zero before averaging, which pulls
                    // values up, but random offsets can still push a cell below zero.
                    if (avg < 0)
                    {
                        avg = 0;
                    }

                    avg /= 4;
                    map[x + half, y + half] = avg + Range(-roughness, roughness, random);
                }
            }

            //DIAMOND STEP
            //for each diamond in the map, calculate the midpoint by averaging the
            //corner's values and add a random amount
            //the average step is a little more complicated due to the boundaries
            for (int x = 0; x < rowSize - 1; x += half)
            {
                // The starting offset alternates per column so only the diamond centers between
                // existing points are visited.
                for (int y = (x + half) % length; y < rowSize - 1; y += length)
                {
                    // Neighbors wrap modulo rowSize - 1 so edge points average across the opposite
                    // edge, which is what makes the map tile.
                    float avg = map[(x - half + rowSize - 1) % (rowSize - 1), y] + //left
                               map[(x + half) % (rowSize - 1), y] + //right
                               map[x, (y + half) % (rowSize - 1)] + //top
                               map[x, ((y - half) + rowSize - 1) % (rowSize - 1)]; //bottom
                    if (avg < 0)
                    {
                        avg = 0;
                    }

                    avg /= 4;

                    avg += Range(-roughness, roughness, random);

                    //calc average
                    map[x, y] = avg;

                    //map seam? fix it
                    if (x == 0)
                    {
                        // The last row and column duplicate the first to keep the seam identical.
                        map[rowSize - 1, y] = avg;
                    }

                    if (y == 0)
                    {
                        map[x, rowSize - 1] = avg;
                    }
                }
            }

            // Halving the noise each pass makes finer detail smaller; for example the offsets run
            // 0.5, 0.25, 0.125.
            roughness *= .5f; // more smoothness for each iteration

        } //end for(length)

        return map;

    } //end Create()

    static float Range(float min, float max, System.Random random)
    {
        float range = max - min;

        return min + (float)(range * random.NextDouble());
    }
}
