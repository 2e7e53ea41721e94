// Stand-in for the sequence engine SDK's ClientAPI namespace: the errors that the runner raises.
using System;

namespace NationalInstruments.VeriStand.ClientAPI
{
/// <summary>
/// The error codes that the runner raises.
/// </summary>
public enum ErrorCode
{
InvalidOperationOnFinishedOrNotStartedSequence,
SetChannelValuesIncorrectLength,
CompilerCouldNotOpenFile,
ProvidedParameterNameDoesNotExist,
ProvidedParameterDataTypeDoesNotMatchSignature,
NoSequenceParameterAssignment,
}

/// <summary>
/// An error with a code; its Message is the code's name.
/// </summary>
public class VeriStandException : Exception
{
public VeriStandException(ErrorCode errorCode) : base(errorCode.ToString())
{
}
}

/// <summary>
/// An error that has no code of its own.
/// </summary>
public class UnexpectedErrorException : Exception
{
}
}
