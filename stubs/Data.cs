// Stand-in for the sequence engine SDK's Data namespace: values kept as little-endian bytes.
using System;

namespace NationalInstruments.VeriStand.Data
{
/// <summary>
/// The types a value can have: Double takes 8 bytes, Int32 takes 4.
/// </summary>
public enum DataType
{
Double,
Int32,
}

/// <summary>
/// Anything that can be assigned to a parameter.
/// </summary>
public class DataResource
{
}

/// <summary>
/// A channel, named by its path.
/// </summary>
public class SystemDefinitionChannelResource : DataResource
{
public SystemDefinitionChannelResource(String channel)
{
Channel = channel;
}

public String Channel { get; }
}

/// <summary>
/// A scalar value of one type, held as its bytes.
/// </summary>
public class DataValue : DataResource
{
private Byte[] _bytes = new Byte[0];

public DataType Type { get; protected set; }

public static DataValue GetDataValueOfType(DataType type)
{
var value = new DataValue { Type = type };
value.SetBytes(ToBytes(type, 0));
return value;
}

public Byte[] GetBytes()
{
return _bytes;
}

public void SetBytes(Byte[] bytes)
{
_bytes = bytes;
}

internal static Byte[] ToBytes(DataType type, Double value)
{
return type == DataType.Double ? BitConverter.GetBytes(value) : BitConverter.GetBytes(Convert.ToInt32(value));
}

internal static Double ToDouble(DataType type, Byte[] bytes)
{
return type == DataType.Double ? BitConverter.ToDouble(bytes, 0) : BitConverter.ToInt32(bytes, 0);
}
}

/// <summary>
/// An array of values of one type, its elements' bytes one after another.
/// </summary>
public class DataValueArray : DataValue
{
public static DataValueArray GetDataValueArrayOfType(DataType type)
{
return new DataValueArray { Type = type };
}
}
}
