/*
 * Runs sequence files written by Sequences through RealTimeSequenceRunner, with both the static
 * Run and an instance that each test disposes. Expected values are traced through the steps by
 * hand. Failures are checked by exception type and, for VeriStandException, by a Message equal to
 * the error code's name.
 */
using System;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using Xunit;

namespace NationalInstruments.VeriStand.RealTimeSequenceUtilities.Tests
{
/// <summary>
/// Runs sequences to their end through RealTimeSequenceRunner.
/// </summary>
public class RunnerTests
{
/// <summary>
/// sum starts at 1, becomes 4 and then 8, and result is gain 0.5 × 8 = 4.
/// </summary>
private const String ThreeSteps = @"
<ReturnType Identifier='result' DataType='Double' />
<Parameter Identifier='gain' DataType='Double' EvaluationMethod='CompileTime' DefaultValue='0.5' />
<Local Identifier='sum' DataType='Double' DefaultValue='1' />
<Step>sum = sum + 3</Step>
<Step>sum = sum * 2</Step>
<Step>result = gain * sum</Step>";

[Fact]
public void RunReturnsWhatTheStepsCompute()
{
Assert.Equal(4, Sequences.ToDouble(RealTimeSequenceRunner.Run(Sequences.Write(ThreeSteps))));
}

[Fact]
public void RunOfAMissingFileThrows()
{
// The relative name is not in the test folder, so compiling cannot open it.
var error = Assert.Throws<VeriStandException>(() => RealTimeSequenceRunner.Run("missing.rtseq"));
Assert.Equal("CompilerCouldNotOpenFile", error.Message);
}

[Fact]
public void ChannelsSetBeforeARunAreKept()
{
using (var runner = new RealTimeSequenceRunner(Sequences.Write(ThreeSteps)))
{
// Two names with one value is a length mismatch.
var error = Assert.Throws<VeriStandException>(() => runner.SetChannelValues(new[] { "A", "B" }, new[] { 1d }));
Assert.Equal("SetChannelValuesIncorrectLength", error.Message);
// A channel can be set and read before any run, even one the sequence does not name; one never
// set, such as B, throws on read.
runner.SetChannelValue("A", 2);
Assert.Equal(2, runner.GetChannelValue("A"));
Assert.Throws<VeriStandException>(() => runner.GetChannelValue("B"));
}
}

[Fact]
public void ChannelsAreReadAndWrittenByTheSteps()
{
var path = Sequences.Write(Sequences.Controller);
// Setpoint 10 and position 4 give error 6 and a returned command of 0.5 × 6 = 3.
Assert.Equal(3, Sequences.ToDouble(RealTimeSequenceRunner.Run(path, Sequences.Targets, new[] { 10d, 4 })));
// Written under a fixed name in the same folder, so the relative Reference Path below finds it.
Sequences.Write("<ReturnType Identifier='r' DataType='Double' /><Channel Identifier='s' Channel='Targets/Sub' />", "sub.rtseq");
using (var runner = new RealTimeSequenceRunner(Sequences.Write(Sequences.Controller + "<Reference Path='sub.rtseq' />")))
{
runner.SetChannelValues(Sequences.Targets, new[] { 10d, 2 });
runner.RunUntilFinished();
// Position 2 gives error 8, so the motor channel gets 0.5 × 8 = 4.
Assert.Equal(4, runner.GetChannelValue("Targets/Motor"));
// A channel named only by the referenced file is still readable and starts at 0.
Assert.Equal(0, runner.GetChannelValue("Targets/Sub"));
}
}

[Fact]
public void SequenceTimeIsStepsTimesTheTimeStep()
{
var path = Sequences.Write(Sequences.Controller);
// Passing a time step leaves the result at 3.
Assert.Equal(3, Sequences.ToDouble(RealTimeSequenceRunner.Run(path, Sequences.Targets, new[] { 10d, 4 }, 0.25)));
using (var runner = new RealTimeSequenceRunner(path, 0.25))
{
runner.RunUntilFinished();
// Three steps of 0.25 give 0.75; both numbers are exact in binary, so an exact comparison holds.
Assert.Equal(0.75, runner.GetSequenceTime());
}
}

[Fact]
public void ParametersTakeTheCallersValueOrTheirDefault()
{
var path = Sequences.Write(@"<ReturnType Identifier='result' DataType='Double' />
<Parameter Identifier='gain' DataType='Double' EvaluationMethod='CompileTime' DefaultValue='0.5' />
<Parameter Identifier='offset' DataType='Int32' EvaluationMethod='RunTime' />
<Step>result = gain * 10 + offset</Step>");
using (var runner = new RealTimeSequenceRunner(path))
{
// offset is passed as Int32 bytes and gain keeps its default 0.5, giving 0.5 × 10 + 3 = 8.
var result = runner.RunUntilFinished(new[] { Sequences.Parameter("offset", DataType.Int32, BitConverter.GetBytes(3)) });
Assert.Equal(8, Sequences.ToDouble(result));
}
}

[Fact]
public void ParametersThatCannotBeAssignedThrow()
{
var path = Sequences.Write("<ReturnType Identifier='r' DataType='Double' /><Parameter Identifier='offset' DataType='Int32' EvaluationMethod='RunTime' />");
var cases = new[]
{
("ProvidedParameterNameDoesNotExist", new[] { Sequences.Parameter("other", DataType.Int32, BitConverter.GetBytes(3)) }),
("ProvidedParameterDataTypeDoesNotMatchSignature", new[] { Sequences.Parameter("offset", DataType.Double, BitConverter.GetBytes(3d)) }),
("NoSequenceParameterAssignment", new SequenceParameterAssignmentInfo[0]),
};
// Each case uses a fresh runner; the third passes nothing for the RunTime parameter offset, which
// declares no default value.
foreach (var (message, parameters) in cases)
{
using (var runner = new RealTimeSequenceRunner(path))
{
Assert.Equal(message, Assert.Throws<VeriStandException>(() => runner.RunUntilFinished(parameters)).Message);
}
}
// A RunTime parameter with a channel as its default assignment, and a parameter whose default
// lists two numbers, both make Run throw NotSupportedException.
foreach (var declaration in new[] { "EvaluationMethod='RunTime' DefaultAssignment='Targets/Limit'", "DefaultValue='1 2'" })
{
var unsupported = Sequences.Write("<ReturnType Identifier='r' DataType='Double' /><Parameter Identifier='p' DataType='Double' " + declaration + " />");
Assert.Throws<NotSupportedException>(() => RealTimeSequenceRunner.Run(unsupported));
}
}

[Fact]
public void AFailingStepThrowsAndAFinishedRunRefusesChannels()
{
// missing is neither a variable nor a channel alias, so the step fails and Run throws.
Assert.Throws<VeriStandException>(() => RealTimeSequenceRunner.Run(Sequences.Write("<ReturnType Identifier='r' DataType='Double' /><Step>r = missing + 1</Step>")));
using (var runner = new RealTimeSequenceRunner(Sequences.Write(Sequences.Controller)))
{
runner.RunUntilFinished();
// Unlike before a run, setting a channel after the run has finished throws.
Assert.Throws<VeriStandException>(() => runner.SetChannelValue("Targets/Setpoint", 1));
}
}

[Fact]
public void ASecondRunComputesAgain()
{
using (var runner = new RealTimeSequenceRunner(Sequences.Write(ThreeSteps)))
{
Assert.Equal(4, Sequences.ToDouble(runner.RunUntilFinished()));
// The second run also gives 4, so sum starts again from its default 1; carrying on from 8 would
// give 0.5 × 22 = 11.
Assert.Equal(4, Sequences.ToDouble(runner.RunUntilFinished()));
}
}
}
}
