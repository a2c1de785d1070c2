/*
 * Static utilities whose only mutable shared state is the shuffle generator: a bit-level square
 * root, wrap-around stepping, tablet detection, XML string serialization, SHA-1 digests,
 * Unix-epoch time, a coroutine that counts a UILabel up, and array and Transform-hierarchy
 * helpers. It derives from MonoBehaviour, but every member is static.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.InteropServices;

public class Helper : MonoBehaviour
{

	const string salt = "SALT_PLACEHOLDER";

    #region SQRT
    /// <summary>
    /// Overlays a float and an int on the same four bytes so Sqrt can edit the float's bits
    /// directly.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct FloatIntUnion
    {
        [FieldOffset(0)]
        public float f;

        [FieldOffset(0)]
        public int tmp;
    }


    #endregion

    //Velocity = Speed / Distance (Vector3)
    public static float CalculateMoveAbsSpeed(Vector3 startPosition, Vector3 endPosition, float speed)
    {
        float distance = Vector3.Distance(startPosition, endPosition);
        float vel = speed / distance; // get velociy per unit
        return vel;
    }

    /// <summary>
    /// Approximates a square root by roughly halving the float's exponent: subtract one exponent
    /// step, shift right, then add half the bias back. For z = 4 the bits 0x40800000 become
    /// 0x40000000, exactly 2; other inputs give only an approximation.
    /// </summary>
    public static float Sqrt(float z)
    {

        if (z == 0) return 0;
        FloatIntUnion u;
        // Assigned only to satisfy definite assignment before tmp is read; the next line
        // overwrites the same bytes.
        u.tmp = 0;
        u.f = z;
        u.tmp -= 1 << 23; /* Subtract 2^m. */
        u.tmp >>= 1; /* Divide by 2. */
        u.tmp += 1 << 29; /* Add ((b + 1) / 2) * 2^m. */
        return u.f;
    }

    /// <summary>
    /// Returns current + 1, wrapping past max back to min, and sets looped when current equals
    /// start - 1 (or max when that falls below min). Example: min 0, max 4, start 0, current 4
    /// gives looped true and returns 0.
    /// </summary>
    public static int rangLooping(int min, int max, int start, int current, out bool looped)
    {

        int low_limit = start - 1;
        if (low_limit < min)
        {
            low_limit = max;
        }
        looped = low_limit == current;

        int high_limit = current + 1;
        if (high_limit > max)
        {
            return min;
        }
        return high_limit;
    }

    /// <summary>
    /// The diagonal in inches is pixels divided by dpi; a dpi of 0 means unknown and returns false.
    /// Example: 1536x2048 at 264 dpi is about 5.8 by 7.8 inches, a 9.7-inch diagonal, so the result
    /// is true.
    /// </summary>
    public static bool isTablet()
    {
        float dpi = Screen.dpi;
        if (dpi == 0) return false;
        float width = (Screen.width / dpi);
        float height = (Screen.height / dpi);
        double screenDiagonal = (double)Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
        return screenDiagonal >= 6.0f;
    }

    public static string SerializeToString(object obj)
    {
        XmlSerializer xs = new XmlSerializer(obj.GetType());
        using (StringWriter textWriter = new StringWriter())
        {
            xs.Serialize(textWriter, obj);
            return textWriter.ToString();
        }
    }

    public static string XmlSerializeToString(object objectInstance)
    {
        var serializer = new XmlSerializer(objectInstance.GetType());
        var sb = new StringBuilder();

        using (TextWriter writer = new StringWriter(sb))
        {
            serializer.Serialize(writer, objectInstance);
        }

        return sb.ToString();
    }




    /// <summary>
    /// A null string yields default(T) without reaching the serializer.
    /// </summary>
    public static T XmlDeserializeFromString<T>(string objectData)
    {
        if (objectData == null)
        {
            return default(T);
        }

        return (T)XmlDeserializeFromString(objectData, typeof(T));
    }
         
    public static object XmlDeserializeFromString(string objectData, Type type)
    {

        var serializer = new XmlSerializer(type);
        object result;

        using (TextReader reader = new StringReader(objectData))
        {
            result = serializer.Deserialize(reader);
        }

        return result;

    }

    public static bool isConnected()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Reads the message as ASCII, so non-ASCII characters hash as '?'; sha1Hex hashes the same way
    /// but returns 40 lowercase hex digits.
    /// </summary>
    public static string sha1Base64(string message)
    {
        ASCIIEncoding encoding = new ASCIIEncoding();
        byte[] messageBytes = encoding.GetBytes(message);

        System.Security.Cryptography.SHA1 sha1 = new SHA1CryptoServiceProvider();
        byte[] hashBytes = sha1.ComputeHash(messageBytes);

        return Convert.ToBase64String(hashBytes);
    }

    public static string sha1Hex(string message)
    {
        ASCIIEncoding encoding = new ASCIIEncoding();
        byte[] messageBytes = encoding.GetBytes(message);

        System.Security.Cryptography.SHA1 sha1 = new SHA1CryptoServiceProvider();
        byte[] hashBytes = sha1.ComputeHash(messageBytes);

        return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
    }


    /// <summary>
    /// Gives the time since the Unix epoch, with both ends taken in local time; getTimeStamp reads
    /// it in seconds and getCurrentTotalHour in hours.
    /// </summary>
    private static TimeSpan getTimeSpan()
    {
        DateTime currentDate = DateTime.Now;
        DateTime unixDate = new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        TimeSpan timeSpan = (currentDate - unixDate);
        return timeSpan;
    }

    public static double getTimeStamp()
    {
        return getTimeSpan().TotalSeconds;
    }

    public static float getCurrentTotalHour()
    {
        return (float)getTimeSpan().TotalHours;
    }

    //label number animation
    public static IEnumerator startAnimationLabel(UILabel label, double start, double end, float duration)
    {
        // inc is units per second of real time. Each frame adds inc times the elapsed time (0.02 s
        // if none passed), clamps to end and shows the floor; the do-while writes the label at
        // least once. Example: 0 to 100 over 2 s adds 50 per second.
        float inc = ((float)end - (float)start) / duration;
        double score = start;
        float lastTime = 0;
        float delta = 0;
        do
        {
            lastTime = Time.realtimeSinceStartup;
            yield return new WaitForEndOfFrame();
            delta = Time.realtimeSinceStartup - lastTime;
            if (delta == 0) delta = 0.02f;
            score += inc * delta;

            if (score > end) score = end;
            label.text = Mathf.FloorToInt((float)score).ToString();
            float pauseEndTime = Time.realtimeSinceStartup + delta;
        } while (score < end);
    }


    /// <summary>
    /// Changes every descendant, depth first, but not t itself.
    /// </summary>
    public static void ChangeLayersRecursively(Transform t, int layerId)
    {
        foreach (Transform child in t)
        {
            child.gameObject.layer = layerId;
            ChangeLayersRecursively(child, layerId);
        }
    }

    /// <summary>
    /// The key bytes are the ASCII text of the lowercase hex SHA-1 of password plus salt, so always
    /// 40 bytes.
    /// </summary>
    private static byte[] encrypteKey(string password)
    {
        return Encoding.ASCII.GetBytes(sha1Hex(password + salt));
    }

    /**
	 * Remove all child from parent
	 */
    public static void removeChilden(Transform parent)
    {
        // Children are copied out first because detaching one shifts the indices of the rest.
        // Detaching also removes them from the hierarchy at once, while Destroy waits until the
        // end of the frame.
        int childCount = parent.childCount;
        Transform[] childs = new Transform[childCount];
        for (int i = 0; i < childCount; ++i)
        {
            childs[i] = parent.GetChild(i);
        }

        for (int i = 0; i < childCount; ++i)
        {
            childs[i].parent = null;
            GameObject.Destroy(childs[i].gameObject);
        }
    }

    /// <summary>
    /// Shared by shuffleArray, which runs an in-place Fisher-Yates shuffle: each slot, from the
    /// end, swaps with a random index at or below it.
    /// </summary>
    static System.Random prng = new System.Random();
    public static T[] shuffleArray<T>(T[] array)
    {
        int length = array.Length;
        while (length > 1)
        {
            length--;
            int idx = prng.Next(length + 1);
            T t = array[idx];
            array[idx] = array[length];
            array[length] = t;
        }
        return array;
    }

    /// <summary>
    /// Values run from start to end - 1, so (3, 6) gives some order of 3, 4 and 5.
    /// </summary>
    public static int[] shuffleSeq(int start, int end)
    {
        int length = (end - start);
        int[] values = new int[length];
        for (int i = 0; i < length; ++i)
        {
            values[i] = start + i;
        }
        return Helper.shuffleArray(values);
    }


    /// <summary>
    /// Returns a copy one longer with item at pos and later items shifted right; a null arr counts
    /// as empty. Example: [a, b] with pos 1 and x gives [a, x, b].
    /// </summary>
    public static T[] addAtPos<T>(T[] arr, int pos, T item)
    {
        int old_length = (arr == null ? 0 : arr.Length);
        T[] new_arr = new T[old_length + 1];
        for (int i = 0, ln = new_arr.Length; i < ln; ++i)
        {
            if (pos == i)
            {
                new_arr[i] = item;
            }
            else
            {
                if (i < pos)
                {
                    new_arr[i] = arr[i];
                }
                else
                {
                    new_arr[i] = arr[i - 1];
                }
            }
        }
        return new_arr;
    }

    /// <summary>
    /// Returns a copy one shorter without index pos: [a, b, c] with pos 1 gives [a, c].
    /// </summary>
    public static T[] removeAtPos<T>(T[] arr, int pos)
    {

        T[] new_arr = new T[arr.Length - 1];

        for (int i = 0, ln = arr.Length; i < ln; ++i)
        {
            if (pos == i)
            {
                continue;
            }
            else
            {
                if (i < pos)
                {
                    new_arr[i] = arr[i];
                }
                else
                {
                    new_arr[i - 1] = arr[i];
                }
            }


        }

        return new_arr;
    }

    /// <summary>
    /// Pre-order: tr is visited before its children, and a null tr does nothing.
    /// </summary>
    public static void traversTransformRec(Transform tr, System.Action<Transform> callback)
    {
        if (tr != null)
        {

            callback(tr);
            for (int i = 0, ln = tr.childCount; i < ln; ++i)
            {
                traversTransformRec(tr.GetChild(i), callback);
            }
        }
    }
}
