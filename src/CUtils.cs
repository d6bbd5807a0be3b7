/*
 * Reads and writes numbers, chars, strings and arrays as big-endian bytes on a Stream, and saves
 * or loads a MemoryStream as a file under Unity's persistent data folder. Writers and readers are
 * meant to be used in pairs: each value goes through ToBigEndianArray to its fixed byte width, and
 * each read takes the same width and turns it back through BigToLocalEndian. Strings and arrays
 * carry a 4-byte count before their elements. The file also holds Unity helpers for colours,
 * layers and Animation, an MD5 hex digest, and culture-aware string formatting whose CultureInfo
 * is cached until ResetCultureInfo clears it.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO;
using System.Text;


public static class CUtils
{
    #region NetUtils
    /// <summary>
    /// Reverses the array in place and returns that same array, so callers' input buffers are
    /// changed. For [1,2,3,4,5] the loop runs 5/2 = 2 times, swapping index 0 with 4 and 1 with 3,
    /// and the middle byte stays put.
    /// </summary>
    public static byte[] ReverseBytes(byte[] inArray)
    {
        byte temp;
        int highCtr = inArray.Length - 1;
        for (int ctr = 0; ctr < inArray.Length / 2; ctr++)
        {
            temp = inArray[ctr];
            inArray[ctr] = inArray[highCtr];
            inArray[highCtr] = temp;
            highCtr -= 1;
        }

        return inArray;
    }

    /// <summary>
    /// On little-endian hosts the bytes are reversed, and on big-endian hosts they pass through
    /// unchanged, so the result is always in network order.
    /// </summary>
    public static byte[] ToBigEndian(byte[] _Data)
    {
        if (BitConverter.IsLittleEndian)
        {
            return ReverseBytes(_Data);
        }
        return _Data;
    }

    /// <summary>
    /// This does the same swap as ToBigEndian because reversing is its own inverse; it is named for
    /// the reading direction.
    /// </summary>
    public static byte[] BigToLocalEndian(byte[] _Data)
    {
        if (BitConverter.IsLittleEndian)
        {
            return ReverseBytes(_Data);
        }
        return _Data;
    }

    public static long FromBigEndianArrayLong(byte[] _Data)
    {
        // The array must hold at least 8 bytes, since ToInt64 reads 8 from index 0.
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToInt64(NewValue, 0);
    }

    /// <summary>
    /// Takes a BigEndian Array and outputs an integer in the local endian
    /// </summary>
    /// <param name="_Data"></param>
    /// <returns>A local endian integer</returns>
    public static int FromBigEndianArrayInt(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToInt32(NewValue, 0);
    }

    public static uint FromBigEndianArrayUInt(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToUInt32(NewValue, 0);
    }

    public static short FromBigEndianArrayShort(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToInt16(NewValue, 0);
    }

    public static ushort FromBigEndianArrayUShort(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToUInt16(NewValue, 0);
    }

    public static byte FromBigEndianArrayByte(byte[] _Data)
    {
        // A single byte has no order to fix, so it is returned without reversing.
        return _Data[0];
    }

    public static bool FromBigEndianArrayBool(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToBoolean(NewValue, 0);
    }

    public static char FromBigEndianArrayChar(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToChar(NewValue, 0);
    }

    public static float FromBigEndianArrayFloat(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToSingle(NewValue, 0);
    }

    public static double FromBigEndianArrayDouble(byte[] _Data)
    {
        byte[] NewValue = BigToLocalEndian(_Data);
        return BitConverter.ToDouble(NewValue, 0);
    }

    public static byte[] ToBigEndianArray(long _Value)
    {
        // For example, 1L becomes 00 00 00 00 00 00 00 01 after GetBytes and the reverse on a
        // little-endian host.
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(int _Value)
    {
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(uint _Value)
    {
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(short _Value)
    {
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(byte _Value)
    {
        // One byte needs no reversing, so it is wrapped in a new array as it is.
        byte[] DataArray = new byte[1];
        DataArray[0] = _Value;
        return DataArray;
    }

    public static byte[] ToBigEndianArray(bool _Value)
    {
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(char _Value)
    {
        // A char is a 2-byte UTF-16 code unit, so 'A' becomes 00 41.
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(float _Value)
    {
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(double _Value)
    {
        byte[] DataArray = BitConverter.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static byte[] ToBigEndianArray(string _Value)
    {
        // ASCIIEncoding turns characters outside ASCII into '?', and the byte order of the whole
        // string is then reversed like a number.
        ASCIIEncoding asciiEncoding = new ASCIIEncoding();
        byte[] DataArray = asciiEncoding.GetBytes(_Value);
        return ToBigEndian(DataArray);
    }

    public static void WriteToStream(Stream _Stream, long _Value)
    {
        // The counts passed to Write match each type's byte width: 8 for long and double, 4 for
        // int and float, 2 for short and char, and 1 for byte and bool.
        _Stream.Write(ToBigEndianArray(_Value), 0, 8);
    }

    public static void WriteToStream(Stream _Stream, int _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 4);
    }

    public static void WriteToStream(Stream _Stream, short _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 2);
    }

    public static void WriteToStream(Stream _Stream, byte _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 1);
    }

    public static void WriteToStream(Stream _Stream, byte[] _Value, int offset, int count)
    {
        _Stream.Write(_Value, offset, count);
    }

    public static void WriteToStream(Stream _Stream, char _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 2);
    }

    public static void WriteToStream(Stream _Stream, float _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 4);
    }

    public static void WriteToStream(Stream _Stream, double _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 8);
    }

    public static void WriteToStream(Stream _Stream, bool _Value)
    {
        _Stream.Write(ToBigEndianArray(_Value), 0, 1);
    }

    public static void WriteToStream(Stream _Stream, string _Value)
    {
        // A null string is written as an empty one, so it reads back as string.Empty.
        if (_Value == null)
            _Value = string.Empty;
        char[] stringToChars = _Value.ToCharArray();
        int length = _Value.Length;
       
        // The string goes out as a 4-byte char count followed by 2 bytes per char; "Hi" takes 4 +
        // 2×2 = 8 bytes.
        WriteToStream(_Stream, length);
        for (int i = 0; i < length; i++)
        {
            WriteToStream(_Stream, stringToChars[i]);
        }
    }

    public static void WriteToStream(Stream _Stream, float[] _Value)
    {
        // Null writes nothing at all, not even a zero count.
        if (_Value == null)
            return;
        WriteToStream(_Stream, _Value.Length);
        for (int i = 0; i < _Value.Length; i++)
        {
            WriteToStream(_Stream, _Value[i]);
        }
    }

    public static void WriteToStream(Stream _Stream, string[] _Value)
    {
        if (_Value == null)
            return;
        // Each element is written with its own length prefix, so the outer count gives strings,
        // not bytes.
        WriteToStream(_Stream, _Value.Length);
        for (int i = 0; i < _Value.Length; i++)
        {
            WriteToStream(_Stream, _Value[i]);
        }
    }

    public static long ReadFromStreamLong(Stream _Stream)
    {
        byte[] Data = new byte[8];
        // The value is built from whatever the buffer holds after Read, and unfilled bytes stay
        // zero.
        _Stream.Read(Data, 0, 8);
        return FromBigEndianArrayLong(Data);
    }

    public static int ReadFromStreamInt(Stream _Stream)
    {
        byte[] Data = new byte[4];
        _Stream.Read(Data, 0, 4);
        return FromBigEndianArrayInt(Data);
    }

    public static short ReadFromStreamShort(Stream _Stream)
    {
        byte[] Data = new byte[2];
        _Stream.Read(Data, 0, 2);
        return FromBigEndianArrayShort(Data);
    }

    public static byte ReadFromStreamByte(Stream _Stream)
    {
        byte[] Data = new byte[1];
        _Stream.Read(Data, 0, 1);
        return FromBigEndianArrayByte(Data);
    }

    public static char ReadFromStreamChar(Stream _Stream)
    {
        byte[] Data = new byte[2];
        _Stream.Read(Data, 0, 2);
        return FromBigEndianArrayChar(Data);
    }

    public static float ReadFromStreamFloat(Stream _Stream)
    {
        byte[] Data = new byte[4];
        _Stream.Read(Data, 0, 4);
        return FromBigEndianArrayFloat(Data);
    }

    public static double ReadFromStreamDouble(Stream _Stream)
    {
        byte[] Data = new byte[8];
        _Stream.Read(Data, 0, 8);
        return FromBigEndianArrayDouble(Data);
    }

    public static bool ReadFromStreamBool(Stream _Stream)
    {
        byte[] Data = new byte[1];
        _Stream.Read(Data, 0, 1);
        return FromBigEndianArrayBool(Data);
    }

    public static string ReadFromStreamString(Stream _Stream)
    {
        int length = ReadFromStreamInt(_Stream);
        if (length > 0)
        {
            // Each char takes 2 bytes, so a count larger than half the bytes left cannot be
            // satisfied. The stream then skips to its end so later reads in the same stream find
            // nothing.
            if (_Stream.Length - _Stream.Position < (long)length * 2)
            {
                // break package ignore this package
                _Stream.Position = _Stream.Length;
                return string.Empty;
            }
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = ReadFromStreamChar(_Stream);
            }
            return new string(chars);
        }
        else
        {
            // A zero or negative count yields an empty string and consumes only the 4 count bytes.
            return string.Empty;
        }
    }

    public static float[] ReadFromStreamFloatArray(Stream _Stream)
    {
        int length = ReadFromStreamInt(_Stream);
        // Each float takes 4 bytes, so a count of 10 needs at least 40 bytes left after the count
        // itself.
        if (length < 0 || _Stream.Length - _Stream.Position < (long)length * 4)
        {
            // break package ignore this package
            _Stream.Position = _Stream.Length;
            return new float[0];
        }
        float[] arr = new float[length];
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i] = ReadFromStreamFloat(_Stream);
        }
        return arr;
    }

    public static string[] ReadFromStreamStringArray(Stream _Stream)
    {
        int length = ReadFromStreamInt(_Stream);
        // Every string needs at least its 4-byte count, which gives the lower bound of 4 bytes per
        // element.
        if (length < 0 || _Stream.Length - _Stream.Position < (long)length * 4)
        {
            // break package ignore this package
            _Stream.Position = _Stream.Length;
            return new string[0];
        }
        string[] arr = new string[length];
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i] = ReadFromStreamString(_Stream);
        }
        return arr;
    }

    public static void CopyStream(Stream source, Stream destination, byte[] buffer)
    {
        // A missing argument or a buffer shorter than 128 bytes returns without copying anything.
        if (source == null || destination == null ||
            buffer == null || buffer.Length < 128)
            return;

        bool copying = true;

        while (copying)
        {
            // Read returns 0 only at the end of the source, which ends the loop; shorter reads are
            // written by their actual size.
            int bytesRead = source.Read(buffer, 0, buffer.Length);
            if (bytesRead > 0)
            {
                destination.Write(buffer, 0, bytesRead);
            }
            else
            {
                // end of the source_stream is reached
                copying = false;
            }
        }
    }

    #endregion



    #region UnityUtils
    public static Color getColor(int r, int g, int b, int a)
    {
        // This maps 0–255 channels to Unity's 0–1 range; 255 gives 1.0 and 128 gives about 0.502.
        return new Color((float)r / 255.0f,
            (float)g / 255.0f,
            (float)b / 255.0f,
            (float)a / 255.0f);
    }

    public static void SetLayer(Transform t, int val)
    {
        int ChildCount = t.childCount;

        // Children are handled recursively before the parent, so the whole hierarchy below t gets
        // the same layer.
        for (int i = 0; i < ChildCount; i++)
            SetLayer(t.GetChild(i), val);

        t.gameObject.layer = val;
    }
    #endregion



    #region IOUtils

    public static string convertStreamToString(System.IO.MemoryStream ms)
    {
        return convertStringToReadable(Encoding.ASCII.GetString(ms.ToArray()));
    }

    public static string convertStringToReadable(string fullstring)
    {
        string output = string.Empty;
        for (int i = 0; i < fullstring.Length; i++)
        {
            // Control characters below 32 are shown as their code in braces, so a newline becomes
            // "{10}".
            if (fullstring[i] < 32)
            {
                output += "{" + (short)fullstring[i] + "}";
            }
            else
            {
                output += fullstring[i];
            }
        }
        return output;
    }

    public static void writePersistentFile(string data, MemoryStream ms)
    {
        string path = Application.persistentDataPath + "/" + data;
        // Any existing file is removed first, and FileMode.Create then starts an empty one.
        File.Delete(path);
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);


        // The stream is rewound so the whole buffer is saved whatever its position; it is left at
        // the end afterwards.
        ms.Seek(0, SeekOrigin.Begin);
        byte[] buffer = new byte[4096];
        CUtils.CopyStream(ms, fs, buffer);
        fs.Close();
        Debug.Log("Wrote at " + path + " [" + ms.Length + "]");
    }

    public static MemoryStream readPersistentFile(string data)
    {
        string path = Application.persistentDataPath + "/" + data;

        if (!File.Exists(path))
        {
            // A missing file gives null rather than an empty stream, so callers must check for it.
            return null;
        }
        MemoryStream ms = new MemoryStream();

        FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
        byte[] buffer = new byte[4096];

        CUtils.CopyStream(fs, ms, buffer);
        fs.Close();
        // The stream is rewound so callers can read it from the start.
        ms.Seek(0, SeekOrigin.Begin);
        Debug.Log("Read at " + path + " [" + ms.Length + "]");
        return ms;
    }

    #endregion


    #region Hashing

    public static string CreateMD5(string input)
    {
        // Use input string to calculate MD5 hash
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hashBytes = md5.ComputeHash(inputBytes);

        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two uppercase hex digits, so the 16-byte digest gives a
            // 32-character string.
            sb.Append(hashBytes[i].ToString("X2"));
        }
        return sb.ToString();
    }
    #endregion

    #region Animation
    public static void PlayAnimation(Animation anim)
    {
        anim.Play();
        // This sets the speed of the default clip, which is looked up by name.
        anim[anim.clip.name].speed = 1f;
    }

    public static void ResetAnimation(Animation anim)
    {
        // A clip that is playing is rewound, and one that is stopped is started so that it has a
        // state to freeze.
        if (anim.isPlaying)
        {
            anim.Rewind();
        }
        else
        {
            anim.Play();
        }
        // Speed 0 holds the clip on its current frame, the start after Rewind or Play.
        anim[anim.clip.name].speed = 0f;
    }

    public static float GetAnimationLength(Animation anim)
    {
        return anim[anim.clip.name].length - 1;
    }


    #endregion


    public static String Format(this string format, params object[] args)
    {
        if (m_cultureInfo == null)
        {
            // The current culture is cloned so that changing its separators does not touch the
            // culture of the process.
            m_cultureInfo = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
            // Decimal and group separators come from localized entries, so numbers in format
            // strings follow the game's language settings.
            m_cultureInfo.NumberFormat.NumberDecimalSeparator = Localization.Get("DecimalSeparator");
            m_cultureInfo.NumberFormat.NumberGroupSeparator = Localization.Get("GroupSeparator");
        }

        return String.Format(m_cultureInfo, format, args);
    }

    public static void ResetCultureInfo()
    {
        // Clearing the cache makes the next Format call rebuild it and read the separators again.
        m_cultureInfo = null;
    }

    private static System.Globalization.CultureInfo m_cultureInfo;
    private static GameObject m_prefabFloatingText;

    public static int fak(int k)
    {
        // Negative k skips the loop and returns 1; k = 4 gives 2×3×4 = 24. Int arithmetic runs
        // past its range above k = 12.
        if (k == 0) return 0;
        int product = 1;
        for (int i = 2; i <= k; i++)
        {
            product = product * i;
        }
        return product;
    }

    public static int nsum(int k)
    {
        // This sums 1 to k, so k = 4 gives 10, and zero or negative k gives 0.
        int sum = 0;
        for (int i = 1; i <= k; i++)
        {
            sum = sum + i;
        }
        return sum;
    }

}
