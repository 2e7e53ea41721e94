using System;
using NationalInstruments.VeriStand.ClientAPI;
using Xunit;

namespace NationalInstruments.VeriStand.RealTimeSequenceUtilities.Tests
{
/// <summary>
/// Runs sequences to their end through RealTimeSequenceRunner.
/// </summary>
public class RunnerTests
{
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
var error = Assert.Throws<VeriStandException>(() => RealTimeSequenceRunner.Run("missing.rtseq"));
Assert.Equal("CompilerCouldNotOpenFile", error.Message);
}

[Fact]
public void ChannelsSetBeforeARunAreKept()
{
using (var runner = new RealTimeSequenceRunner(Sequences.Write(ThreeSteps)))
{
var error = Assert.Throws<VeriStandException>(() => runner.SetChannelValues(new[] { "A", "B" }, new[] { 1d }));
Assert.Equal("SetChannelValuesIncorrectLength", error.Message);
runner.SetChannelValue("A", 2);
Assert.Equal(2, runner.GetChannelValue("A"));
Assert.Throws<VeriStandException>(() => runner.GetChannelValue("B"));
}
}
}
}
