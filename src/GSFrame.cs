using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One recorded moment of a ride: race time, bike position, lean angle around X in degrees
/// (-180..180) and rider tilt (0..1). A shadow is the frames written with IOUtils and kept as
/// base64 text, so it stays ASCII.
/// </summary>
[Serializable]
public class GSFrame
{
    public float time;
    public Vector3 position;
    public float angle;
    public float tilt;

    /// <summary>
    /// Time and angle in hundredths (up to 327.67), tilt in one signed byte, position in full.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.WriteHalf(time);
        writer.Write(position.x);
        writer.Write(position.y);
        writer.Write(position.z);
        writer.WriteHalf(angle - 360f * (float)Math.Round(angle / 360f));
        writer.WriteOne(tilt);
    }

    public static GSFrame Read(BinaryReader reader)
    {
        var frame = new GSFrame();
        // Called as IOUtils methods: .NET's own BinaryReader.ReadHalf (System.Half) hides the extension.
        frame.time = IOUtils.ReadHalf(reader);
        frame.position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        frame.angle = IOUtils.ReadHalf(reader);
        frame.tilt = IOUtils.ReadOne(reader);
        return frame;
    }

    public static string ToText(GSFrame[] frames)
    {
        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(frames.Length);
            foreach (var frame in frames)
                frame.Write(writer);
            writer.Flush();
            return Convert.ToBase64String(stream.ToArray());
        }
    }

    /// <summary>
    /// An empty or unreadable text gives no frames.
    /// </summary>
    public static GSFrame[] FromText(string text)
    {
        var frames = new List<GSFrame>();
        if (string.IsNullOrEmpty(text))
            return frames.ToArray();

        try
        {
            using (var reader = new BinaryReader(new MemoryStream(Convert.FromBase64String(text))))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                    frames.Add(Read(reader));
            }
        }
        catch (Exception)
        {
            frames.Clear();
        }
        return frames.ToArray();
    }
}
