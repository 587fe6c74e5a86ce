/*
 * Fixed-point float storage: a value is multiplied by 100 and written as a 16-bit integer (Half)
 * or an 8-bit signed integer (One). For example, 1.234 is written as 123 and read back as 1.23.
 */
using UnityEngine;
using System.IO;

public static class IOUtils
{
	public static float ReadHalf( this BinaryReader reader )
	{
        short val = reader.ReadInt16();
        return 1f * val / 100f;
	}
	
	public static void WriteHalf( this BinaryWriter writer, float val )
	{
        // The cast truncates toward zero, so -0.019 is stored as -1. The range is about -327.68 to
        // 327.67.
        short output = (short)(100 * val);
        writer.Write( output );
	}

    public static float ReadOne( this BinaryReader reader )
    {
        sbyte val = reader.ReadSByte();
        return 1f * val / 100f;
    }
	
	public static void WriteOne( this BinaryWriter writer, float val )
	{
        // The sbyte range limits values to about -1.28 to 1.27.
        sbyte output = (sbyte)(100 * val);
        writer.Write( output );
	}
}
