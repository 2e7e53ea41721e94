// Stand-in for the sequence engine SDK's VirtualMachine namespace: runs a compiled sequence one step a
// time step, evaluating each step's expression with System.Data.DataTable.Compute.
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities;

namespace NationalInstruments.VeriStand.VirtualMachine
{
/// <summary>
/// Deploys and runs sequence instances; instances and global dataspaces are shared by every wrapper.
/// </summary>
public class VMWrapper
{
private static readonly ConcurrentDictionary<Int64, Instance> _instances = new ConcurrentDictionary<Int64, Instance>();
private static readonly ConcurrentDictionary<Int64, Int64[]> _dataspaces = new ConcurrentDictionary<Int64, Int64[]>();
private static Int64 _lastId = -1;

private const UInt64 SequenceFinishedAttribute = 2;
private const UInt64 ArrayVariableAttribute = 16;

public Int64 DeployInstance(Object compiled, Boolean debug, Double dt, Double timeout)
{
var sequence = (CompiledSequence)compiled;
var id = Interlocked.Increment(ref _lastId);
_instances[id] = new Instance { Sequence = sequence, Dt = dt, Values = sequence.Declarations.Select(d => d.DefaultValue.GetBytes()).ToArray() };
return id;
}

public void UndeployInstance(Int64 id)
{
_instances.TryRemove(id, out _);
}

public Int32 RunUntilNextTimeStepInEngine(Int64 id, ref UInt64 attributes, Double[] channelValues, UInt32[] bitFields, Double[] buffer)
{
Instance instance;
if (!_instances.TryGetValue(id, out instance))
{
return 1;
}
var steps = instance.Sequence.Steps;
if (instance.NextStep < steps.Length)
{
try
{
RunStep(instance, steps[instance.NextStep++], channelValues);
}
catch (Exception)
{
return 1;
}
}
instance.Time += instance.Dt;
if (instance.NextStep >= steps.Length)
{
attributes |= SequenceFinishedAttribute;
}
return 0;
}

public void GetSequenceTime(Int64 id, ref Double time)
{
time = _instances[id].Time;
}

public void GetVariableInfo(Int64 id, Int64 sequence, Int64 variableId, ref UInt64 attributes, ref UInt64 dataType, ref UInt64 size)
{
var instance = _instances[id];
var declaration = instance.Sequence.Declarations[variableId - 1];
attributes = declaration.DefaultValue is DataValueArray ? ArrayVariableAttribute : 0;
dataType = (UInt64)declaration.DataType;
size = (UInt64)instance.Values[variableId - 1].Length;
}

public void GetVariableValue(Int64 id, Int64 sequence, Int64 variableId, ref Byte[] value)
{
value = (Byte[])_instances[id].Values[variableId - 1].Clone();
}

public Int64 DeployGlobalDataspace(Int64[] dataspace)
{
var id = Interlocked.Increment(ref _lastId);
_dataspaces[id] = dataspace;
return id;
}

public void SetGlobalDataspace(Int64 id, Int64 globalId)
{
_instances[id].Dataspace = _dataspaces[globalId];
}

public void AssignTopLevelArgument(Int64 id, UInt64 variableId, UInt64 argument)
{
var instance = _instances[id];
var dataspace = instance.Dataspace;
// The layout that the runner writes: count, five entries an argument (type, offset, length, ref num,
// array size), stream length, then the stream as Int64 words.
var entry = 1 + 5 * (Int32)argument;
var stream = dataspace.Skip(2 + 5 * (Int32)dataspace[0]).SelectMany(word => BitConverter.GetBytes(word));
instance.Values[variableId - 1] = stream.Skip((Int32)dataspace[entry + 1]).Take((Int32)dataspace[entry + 2]).ToArray();
}

private static void RunStep(Instance instance, String step, Double[] channelValues)
{
var sequence = instance.Sequence;
var split = step.IndexOf('=');
var target = step.Substring(0, split).Trim();
var expression = Regex.Replace(step.Substring(split + 1), @"[A-Za-z_]\w*", match =>
{
var variableId = sequence.GetVariableId(match.Value);
Int32 channelIndex;
Double value;
if (variableId > 0)
{
value = DataValue.ToDouble(sequence.Declarations[variableId - 1].DataType, instance.Values[variableId - 1]);
}
else if (sequence.ChannelMap.TryGetValue(match.Value, out channelIndex))
{
value = channelValues[channelIndex];
}
else
{
return match.Value;
}
return "(" + value.ToString("R", CultureInfo.InvariantCulture) + ")";
});
var result = Convert.ToDouble(new DataTable().Compute(expression, null), CultureInfo.InvariantCulture);
var targetId = sequence.GetVariableId(target);
if (targetId > 0)
{
instance.Values[targetId - 1] = DataValue.ToBytes(sequence.Declarations[targetId - 1].DataType, result);
}
else
{
channelValues[sequence.ChannelMap[target]] = result;
}
}

/// <summary>
/// One deployed sequence: where it stands and its variables' bytes, by id less one.
/// </summary>
private class Instance
{
public CompiledSequence Sequence;
public Double Dt;
public Double Time;
public Int32 NextStep;
public Byte[][] Values;
public Int64[] Dataspace;
}
}
}
