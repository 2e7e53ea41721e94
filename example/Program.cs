using System;
using System.Globalization;
using System.Linq;
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.RealTimeSequenceUtilities.Example
{
/// <summary>
/// Runs a sequence file with channel values given as ChannelPath=Value and prints what it returns.
/// </summary>
public static class Program
{
public static void Main(String[] args)
{
var pairs = args.Skip(1).Select(arg => arg.Split('=', 2)).ToArray();
var names = pairs.Select(pair => pair[0]).ToArray();
var values = pairs.Select(pair => Double.Parse(pair[1], CultureInfo.InvariantCulture)).ToArray();
var result = RealTimeSequenceRunner.Run(args[0], names, values);
var bytes = result.GetBytes();
var value = result.Type == DataType.Double ? BitConverter.ToDouble(bytes, 0) : BitConverter.ToInt32(bytes, 0);
Console.WriteLine(value.ToString(CultureInfo.InvariantCulture));
}
}
}
