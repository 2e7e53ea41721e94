// Stand-in for the sequence engine SDK's RealTimeSequenceDefinitionApiUtilities namespace: the sequence
// compiler, which numbers the variables and finds the channels' data indexes.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities
{
/// <summary>
/// The shapes a channel can have.
/// </summary>
public enum ChannelSizeType
{
Scalar,
Vector,
}

/// <summary>
/// What the compiler asks of the channels that a sequence names.
/// </summary>
public interface IGetChannelInfo
{
Boolean DoesChannelExist(String channelPath);

Boolean IsChannelFaultable(String channelPath);

Int32 GetChannelDataIndex(String channelPath);

Int32 GetChannelFaultIndex(String channelPath);

Boolean IsChannelWritable(String channelPath);

Boolean IsChannelOfType(String channelPath, ChannelSizeType type);

Int32 GetVectorChannelSize(String channelPath);
}

/// <summary>
/// Compiles a sequence file; SequenceIndex[0] is the top-level file.
/// </summary>
public class Compiler
{
public Compiler(String path, Boolean debugMode, Dictionary<String, RealTimeSequence> references, IGetChannelInfo channelInfo, Boolean flag)
{
var sequence = new RealTimeSequence(path);
var variables = sequence.Variables;
var compiled = new CompiledSequence
{
// Id 1 is the return value; parameters, then locals, follow from id 2.
Declarations = new[] { variables.ReturnType }.Concat(variables.Parameters.Variables).Concat(variables.Locals.Variables).ToArray(),
ChannelMap = variables.ChannelReferences.Channels.ToDictionary(c => c.Identifier, c => channelInfo.GetChannelDataIndex(c.Channel.Channel)),
Steps = sequence.Steps,
};
compiled.VariableMap = compiled.Declarations.Skip(1).Select((d, i) => (d.Identifier, Id: i + 2L)).ToDictionary(p => p.Identifier, p => p.Id);
SequenceIndex = new List<CompiledSequence> { compiled };
}

public List<CompiledSequence> SequenceIndex { get; }
}

/// <summary>
/// A compiled sequence: its variables by id, channel aliases by data index, and steps.
/// </summary>
public class CompiledSequence
{
public Dictionary<String, Int64> VariableMap { get; set; }

public VariableDeclaration[] Declarations { get; set; }

public Dictionary<String, Int32> ChannelMap { get; set; }

public String[] Steps { get; set; }

/// <summary>
/// The id of a variable or the return value, or 0 when the name is none of them.
/// </summary>
public Int64 GetVariableId(String name)
{
Int64 id;
return Declarations[0].Identifier == name ? 1 : VariableMap.TryGetValue(name, out id) ? id : 0;
}
}

/// <summary>
/// Hands the compiled top-level sequence to the VM.
/// </summary>
public static class CompilerUtilities
{
public static Object GetCompiledInstance(Compiler compiler)
{
return compiler.SequenceIndex[0];
}
}
}
