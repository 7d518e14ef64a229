/*
 * Shuffles a list in place with a Fisher–Yates pass driven by a cryptographic random source.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

public static class Utils
{
    public static void ShuffleList<T>(List<T> listToShuffle)
    {
        using var provider = new RNGCryptoServiceProvider();
        var n = listToShuffle.Count;
        while (n > 1)
        {
            var box = new byte[1];
            do provider.GetBytes(box);
            while (!(box[0] < n * (byte.MaxValue / n)));
            var k = box[0] % n;
            n--;
            var value = listToShuffle[k];
            listToShuffle[k] = listToShuffle[n];
            listToShuffle[n] = value;
        }
    }
}
