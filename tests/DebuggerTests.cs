/*
 * Drives the controller sequence step by step through RealTimeSequenceDebugger. Each test gets a
 * fresh debugger from Controller, then checks step counts, parameter values and variable reads
 * against numbers traced by hand through the three steps.
 */
using System;
using System.Linq;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.Data;
using Xunit;

namespace NationalInstruments.VeriStand.RealTimeSequenceUtilities.Tests
{
/// <summary>
/// Steps through sequences with RealTimeSequenceDebugger and reads their variables between steps.
/// </summary>
public class DebuggerTests
{
/// <summary>
/// Setpoint 10 and position 4 are set before any step, so a full pass gives error 6, command 3 and
/// motor 3.
/// </summary>
private static RealTimeSequenceDebugger Controller()
{
var debugger = new RealTimeSequenceDebugger(Sequences.Write(Sequences.Controller));
debugger.SetChannelValues(Sequences.Targets, new[] { 10d, 4 });
return debugger;
}

[Fact]
public void StepsGoOnFromWhereTheRunStands()
{
using (var debugger = Controller())
{
// Continuing before any run has started throws.
Assert.Throws<VeriStandException>(() => debugger.ContinueNSteps(1));
// The sequence has only three steps, so asking for five runs three and returns that count.
Assert.Equal(3, debugger.RunNSteps(5));
// RunNSteps starts a new run; with zero steps it returns 0, and the ContinueNSteps calls below
// resume this new run.
Assert.Equal(0, debugger.RunNSteps(0));
debugger.SetChannelValue("Targets/Position", 8);
Assert.Throws<VeriStandException>(() => debugger.SetChannelValue("Targets/Unknown", 1));
Assert.Equal(2, debugger.ContinueNSteps(2));
// Only one of the three steps is left, so asking for five runs one; after that the run is
// finished, and a further step counts 0.
Assert.Equal(1, debugger.ContinueNSteps(5));
Assert.Equal(0, debugger.ContinueNSteps(1));
// Setpoint 10, kept from Controller, and position 8 give error 2 and command 0.5 × 2 = 1, so motor
// is 1.
Assert.Equal(1, debugger.GetChannelValue("Targets/Motor"));
}
}

[Fact]
public void StepsTakeParameters()
{
using (var debugger = Controller())
{
// gain 2 replaces the default 0.5, so after two steps command is 2 × 6 = 12.
debugger.RunNSteps(2, new[] { Sequences.Parameter("gain", DataType.Double, BitConverter.GetBytes(2d)) });
Assert.Equal(12, Sequences.ToDouble(debugger.GetVariableValue("command")));
}
}

[Fact]
public void VariablesAreReadMidRun()
{
using (var debugger = Controller())
{
// Variables cannot be read before a run starts.
Assert.Throws<VeriStandException>(() => debugger.GetVariableValue("error"));
Assert.Throws<VeriStandException>(() => debugger.GetVariables());
debugger.RunNSteps(1);
Assert.Equal(6, Sequences.ToDouble(debugger.GetVariableValue("error")));
Assert.Equal(0.5, Sequences.ToDouble(debugger.GetVariableValue("gain")));
// samples lists three numbers, so it comes back as an array of Int32 values, four bytes each, at
// offsets 0, 4 and 8.
var samples = Assert.IsType<DataValueArray>(debugger.GetVariableValue("samples"));
Assert.Equal(new[] { 1, 2, 3 }, new[] { 0, 4, 8 }.Select(i => BitConverter.ToInt32(samples.GetBytes(), i)));
Assert.Throws<VeriStandException>(() => debugger.GetVariableValue("unknown"));
// The names come back as the parameter, then the locals in file order, then the return value.
Assert.Equal(new[] { "gain", "error", "samples", "command" }, debugger.GetVariables());
}
}
}
}
