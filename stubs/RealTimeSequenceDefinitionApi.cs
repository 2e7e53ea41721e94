// Stand-in for the sequence engine SDK's RealTimeSequenceDefinitionApi namespace: reads the stand-in's
// own plain XML sequence file (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
/// <summary>
/// When a parameter's value is fixed: when the sequence is compiled or when it is deployed.
/// </summary>
public enum EvaluationMethod
{
CompileTime,
RunTime,
}

/// <summary>
/// A sequence file as read from disk: its declarations, references and steps.
/// </summary>
public class RealTimeSequence
{
public RealTimeSequence(String path)
{
var root = XElement.Load(path);
var folder = Path.GetDirectoryName(Path.GetFullPath(path));
Variables = new SequenceVariables
{
ReturnType = new VariableDeclaration(root.Element("ReturnType")),
Parameters = new VariableList { Variables = root.Elements("Parameter").Select(e => new VariableDeclaration(e)).ToArray() },
Locals = new VariableList { Variables = root.Elements("Local").Select(e => new VariableDeclaration(e)).ToArray() },
ChannelReferences = new ChannelReferenceList { Channels = root.Elements("Channel").Select(e => new ChannelReference { Identifier = (String)e.Attribute("Identifier"), Channel = new SystemDefinitionChannelResource((String)e.Attribute("Channel")) }).ToArray() },
};
References = new SequenceReferences { ReferenceList = root.Elements("Reference").Select(e => new SequenceReference { Path = Path.GetFullPath(Path.Combine(folder, (String)e.Attribute("Path"))) }).ToArray() };
Steps = root.Elements("Step").Select(e => e.Value).ToArray();
}

public SequenceVariables Variables { get; }

public SequenceReferences References { get; }

public String[] Steps { get; }
}

/// <summary>
/// The variables a sequence declares and the channels it names by alias.
/// </summary>
public class SequenceVariables
{
public VariableDeclaration ReturnType { get; set; }

public VariableList Parameters { get; set; }

public VariableList Locals { get; set; }

public ChannelReferenceList ChannelReferences { get; set; }
}

/// <summary>
/// Declarations in file order.
/// </summary>
public class VariableList
{
public VariableDeclaration[] Variables { get; set; }
}

/// <summary>
/// A return value, parameter or local; DefaultValue is an array when it lists more than one number.
/// </summary>
public class VariableDeclaration
{
public VariableDeclaration(XElement element)
{
Identifier = (String)element.Attribute("Identifier");
DataType = Enum.Parse<DataType>((String)element.Attribute("DataType"));
EvaluationMethod = Enum.Parse<EvaluationMethod>((String)element.Attribute("EvaluationMethod") ?? "CompileTime");
var channel = (String)element.Attribute("DefaultAssignment");
DefaultAssignment = channel == null ? null : new SystemDefinitionChannelResource(channel);
var numbers = ((String)element.Attribute("DefaultValue") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
DefaultValue = numbers.Length > 1 ? DataValueArray.GetDataValueArrayOfType(DataType) : DataValue.GetDataValueOfType(DataType);
if (numbers.Length > 0)
{
DefaultValue.SetBytes(numbers.SelectMany(n => DataValue.ToBytes(DataType, Double.Parse(n, CultureInfo.InvariantCulture))).ToArray());
}
}

public String Identifier { get; }

public DataType DataType { get; }

public EvaluationMethod EvaluationMethod { get; }

public DataValue DefaultValue { get; }

public SystemDefinitionChannelResource DefaultAssignment { get; }
}

/// <summary>
/// The channels a sequence uses.
/// </summary>
public class ChannelReferenceList
{
public ChannelReference[] Channels { get; set; }
}

/// <summary>
/// A channel and the alias that the steps use for it.
/// </summary>
public class ChannelReference
{
public String Identifier { get; set; }

public SystemDefinitionChannelResource Channel { get; set; }
}

/// <summary>
/// The sequence files that a sequence references.
/// </summary>
public class SequenceReferences
{
public SequenceReference[] ReferenceList { get; set; }
}

/// <summary>
/// A referenced sequence file, by its full path.
/// </summary>
public class SequenceReference
{
public String Path { get; set; }
}

/// <summary>
/// A value handed to a top-level parameter by name.
/// </summary>
public class SequenceParameterAssignmentInfo
{
public SequenceParameterAssignmentInfo(String parameterName, DataResource value)
{
ParameterName = parameterName;
Value = value;
}

public String ParameterName { get; }

public DataResource Value { get; }
}
}
