using System;
using System.IO;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace NationalInstruments.VeriStand.RealTimeSequenceUtilities.Tests
{
/// <summary>
/// Writes small sequence files in the stand-in's format into a folder of their own, and builds values.
/// </summary>
internal static class Sequences
{
/// <summary>
/// Created once per test process; every written file, including ones referenced by name, lands
/// here.
/// </summary>
private static readonly String _folder = Directory.CreateTempSubdirectory().FullName;

/// <summary>
/// error has no default, so it starts at 0; samples lists three numbers, so it is an array local.
/// </summary>
public const String Controller = @"
<ReturnType Identifier='command' DataType='Double' />
<Parameter Identifier='gain' DataType='Double' EvaluationMethod='CompileTime' DefaultValue='0.5' />
<Local Identifier='error' DataType='Double' />
<Local Identifier='samples' DataType='Int32' DefaultValue='1 2 3' />
<Channel Identifier='setpoint' Channel='Targets/Setpoint' />
<Channel Identifier='position' Channel='Targets/Position' />
<Channel Identifier='motor' Channel='Targets/Motor' />
<Step>error = setpoint - position</Step>
<Step>command = gain * error</Step>
<Step>motor = command</Step>";

/// <summary>
/// The order matches the value arrays the tests pass, such as { 10, 4 } for setpoint 10 and
/// position 4.
/// </summary>
public static readonly String[] Targets = { "Targets/Setpoint", "Targets/Position" };

public static String Write(String body, String name = null)
{
// Without a name, each call gets a new GUID file name, so files never collide; a given name
// overwrites any earlier file of that name.
var path = Path.Combine(_folder, name ?? Guid.NewGuid() + ".rtseq");
// The root element lets a body be several sibling elements.
File.WriteAllText(path, "<RealTimeSequence>" + body + "</RealTimeSequence>");
return path;
}

public static Double ToDouble(DataValue value)
{
// Reads the first eight bytes as a Double, so it suits only Double values.
return BitConverter.ToDouble(value.GetBytes(), 0);
}

public static SequenceParameterAssignmentInfo Parameter(String name, DataType type, Byte[] bytes)
{
var value = DataValue.GetDataValueOfType(type);
// The bytes replace the type's zero value as they are; their length is not checked against the
// type.
value.SetBytes(bytes);
return new SequenceParameterAssignmentInfo(name, value);
}
}
}
