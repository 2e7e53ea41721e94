using System;
using System.IO;
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.RealTimeSequenceUtilities.Tests
{
/// <summary>
/// Writes small sequence files in the stand-in's format into a folder of their own.
/// </summary>
internal static class Sequences
{
private static readonly String _folder = Directory.CreateTempSubdirectory().FullName;

public static String Write(String body, String name = null)
{
var path = Path.Combine(_folder, name ?? Guid.NewGuid() + ".rtseq");
File.WriteAllText(path, "<RealTimeSequence>" + body + "</RealTimeSequence>");
return path;
}

public static Double ToDouble(DataValue value)
{
return BitConverter.ToDouble(value.GetBytes(), 0);
}
}
}
