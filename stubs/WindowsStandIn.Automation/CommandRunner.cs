// Stand-in for the Windows PowerShell 5 engine: it runs a pipeline's commands, or the script given
// to AddScript, with the FailoverClusters and Hyper-V commands the code issues (ClusterCommands.cs,
// HyperVCommands.cs) working on the stand-in state. It binds named parameters as PowerShell does
// (any case, a unique prefix, switches), pipes each command's output into the next, and reads
// scripts only as far as the code's own scripts need: statements of pipelines joined by |, with
// 'quoted', "quoted" and bare values, -Param value, arrays a,b, a (sub-command) and its .Name.
// Errors that do not stop a command go to the error stream as ErrorRecords; an unknown command or
// parameter is thrown for a command and written to the error stream from a script, as PowerShell
// does. It is not a PowerShell interpreter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using System.Xml.Linq;

namespace WindowsStandIn
{
    /// <summary>
    /// What a command's body is given, and how it reports errors.
    /// </summary>
    internal sealed class Call
    {
        internal readonly Dictionary<string, object> Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<PSObject> Input = new List<PSObject>();
        internal List<object> Errors;

        /// <summary>
        /// Whether the command stands after another in its pipeline: it then works on Input.
        /// </summary>
        internal bool Piped;

        internal bool Has(string name)
        {
            return Parameters.ContainsKey(name);
        }

        /// <summary>
        /// A parameter's value as text: null when absent, list items joined by spaces.
        /// </summary>
        internal string Text(string name)
        {
            object value;
            Parameters.TryGetValue(name, out value);
            List<object> values = Flatten(value);
            return values.Count == 0 ? null : string.Join(" ", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
        }

        internal List<object> Values(string name)
        {
            object value;
            Parameters.TryGetValue(name, out value);
            return Flatten(value);
        }

        /// <summary>
        /// The objects of one kind (a stand-in type name) among the input or a parameter's values.
        /// </summary>
        internal List<StandInItem> Items(IEnumerable<object> values, string kind)
        {
            List<StandInItem> items = new List<StandInItem>();
            foreach (object value in values)
            {
                PSObject ps = value as PSObject;
                StandInItem item = ps == null ? null : ps.BaseObject as StandInItem;
                if (item == null || item.Kind != kind)
                {
                    Error("Cannot convert the \"{0}\" value of type \"{1}\" to type \"{2}\".", value, item == null ? value.GetType().Name : item.Kind, kind);
                    continue;
                }
                items.Add(item);
            }
            return items;
        }

        internal List<StandInItem> InputOf(string kind)
        {
            return Items(Input, kind);
        }

        internal void Error(string format, params object[] arguments)
        {
            Errors.Add(new ErrorRecord(string.Format(CultureInfo.InvariantCulture, format, arguments)));
        }

        internal static List<object> Flatten(object value)
        {
            List<object> values = new List<object>();
            if (value is IEnumerable && !(value is string))
            {
                foreach (object item in (IEnumerable)value)
                {
                    values.AddRange(Flatten(item));
                }
            }
            else if (value != null)
            {
                values.Add(value);
            }
            return values;
        }
    }

    /// <summary>
    /// The object behind a PSObject that a command returns: its type name, its element of the
    /// state, and its name, which is how it reads.
    /// </summary>
    internal sealed class StandInItem
    {
        internal string Kind;
        internal XElement Element;
        internal string Name;

        public override string ToString()
        {
            return Name;
        }
    }

    internal static partial class CommandRunner
    {
        private delegate IEnumerable<PSObject> Body(Call call);

        /// <summary>
        /// A command: its parameters (Name* mandatory, Force! a switch) and its body.
        /// </summary>
        private sealed class Spec
        {
            internal string Name;
            internal List<string> Parameters = new List<string>();
            internal HashSet<string> Switches = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            internal HashSet<string> Mandatory = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            internal Body Run;
        }

        /// <summary>
        /// An error that stops the command (and, in a script, the statement).
        /// </summary>
        private sealed class Terminating : Exception
        {
            internal Terminating(string message) : base(message) { }
        }

        private static readonly Dictionary<string, Spec> commands = new Dictionary<string, Spec>(StringComparer.OrdinalIgnoreCase);

        static CommandRunner()
        {
            DefineClusterCommands();
            DefineHyperVCommands();
        }

        private static void Define(string names, string parameters, Body run)
        {
            Spec spec = new Spec { Name = names.Split(' ')[0], Run = run };
            foreach (string parameter in parameters.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = parameter.TrimEnd('*', '!');
                spec.Parameters.Add(name);
                if (parameter.EndsWith("*"))
                {
                    spec.Mandatory.Add(name);
                }
                if (parameter.EndsWith("!"))
                {
                    spec.Switches.Add(name);
                }
            }
            foreach (string name in names.Split(' '))
            {
                commands[name] = spec;
            }
        }

        #region Running

        /// <summary>
        /// The parameters a name given to a command means: the one of that name, else those it
        /// begins.
        /// </summary>
        private static List<string> Resolve(Spec spec, string name)
        {
            List<string> matches = spec.Parameters.Where(p => StandInState.Same(p, name)).ToList();
            return matches.Count > 0 ? matches : spec.Parameters.Where(p => p.StartsWith(name, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        /// <summary>
        /// Runs a pipeline's commands, each given the output of the one before it; the first is
        /// given the input, when there is one.
        /// </summary>
        internal static List<PSObject> Run(IEnumerable<Command> pipeline, List<object> errors, IEnumerable input)
        {
            List<object> data = input == null ? new List<object>() : input.Cast<object>().ToList();
            bool piped = input != null;
            foreach (Command command in pipeline)
            {
                if (command.IsScript)
                {
                    data = new Script(command.CommandText).Run(errors);
                }
                else
                {
                    data = Execute(command.CommandText, command.Parameters.Select(p => new KeyValuePair<string, object>(p.Name, p.Value)).ToList(), piped, data, errors);
                }
                piped = true;
            }
            return data.Select(d => d == null ? null : d as PSObject ?? new PSObject(d)).ToList();
        }

        private static Spec Find(string name)
        {
            Spec spec;
            if (!commands.TryGetValue(name ?? string.Empty, out spec))
            {
                throw new Terminating(string.Format("The term '{0}' is not recognized as the name of a cmdlet, function, script file, or operable program. Check the spelling of the name, or if a path was included, verify that the path is correct and try again.", name));
            }
            return spec;
        }

        /// <summary>
        /// Binds the parameters (a null name is a positional value; a switch given without a
        /// value is set) and runs the command on its input.
        /// </summary>
        private static List<object> Execute(string name, List<KeyValuePair<string, object>> parameters, bool piped, List<object> input, List<object> errors)
        {
            Spec spec = Find(name);
            Call call = new Call { Errors = errors, Piped = piped };
            call.Input.AddRange(input.OfType<PSObject>());
            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                if (parameter.Key == null)
                {
                    throw new Terminating(string.Format("A positional parameter cannot be found that accepts argument '{0}'.", parameter.Value));
                }
                List<string> matches = Resolve(spec, parameter.Key);
                if (matches.Count != 1)
                {
                    throw new Terminating(matches.Count == 0
                        ? string.Format("A parameter cannot be found that matches parameter name '{0}'.", parameter.Key)
                        : string.Format("Parameter cannot be processed because the parameter name '{0}' is ambiguous. Possible matches include: -{1}.", parameter.Key, string.Join(" -", matches)));
                }
                call.Parameters[matches[0]] = spec.Switches.Contains(matches[0]) ? (object)(parameter.Value == null || Convert.ToBoolean(parameter.Value)) : parameter.Value;
            }
            List<string> missing = spec.Mandatory.Where(p => !call.Has(p)).ToList();
            if (missing.Count > 0 && !piped)
            {
                throw new Terminating(string.Format("Cannot process command because of one or more missing mandatory parameters: {0}.", string.Join(" ", missing)));
            }
            return spec.Run(call).Cast<object>().ToList();
        }

        #endregion

        #region Scripts

        /// <summary>
        /// A script, parsed whole before it runs (a script that does not parse runs nothing), then
        /// run statement by statement: an error that stops a statement goes to the error stream
        /// and the next statement runs.
        /// </summary>
        private sealed class Script
        {
            private readonly string text;
            private int at;

            /// <summary>
            /// A pipeline element: a command with its parameters, or an expression.
            /// </summary>
            private sealed class Element
            {
                internal string Command;
                internal readonly List<KeyValuePair<string, Value>> Parameters = new List<KeyValuePair<string, Value>>();
                internal Value Expression;
            }

            /// <summary>
            /// A value: text, a sub-pipeline in brackets (with the members read of its output),
            /// or an array of values.
            /// </summary>
            private sealed class Value
            {
                internal string Text;
                internal List<Element> Pipeline;
                internal List<string> Members = new List<string>();
                internal List<Value> Items;
            }

            internal Script(string text)
            {
                this.text = text ?? string.Empty;
            }

            internal List<object> Run(List<object> errors)
            {
                List<List<Element>> statements = new List<List<Element>>();
                while (SkipSpace(true) < text.Length)
                {
                    statements.Add(ParsePipeline());
                    if (SkipSpace(false) < text.Length && text[at] != ';' && text[at] != '\n')
                    {
                        throw Unexpected();
                    }
                }
                List<object> output = new List<object>();
                foreach (List<Element> statement in statements)
                {
                    try
                    {
                        output.AddRange(RunPipeline(statement, errors));
                    }
                    catch (Exception e)
                    {
                        errors.Add(new ErrorRecord(e.Message));
                    }
                }
                return output;
            }

            private static List<object> RunPipeline(List<Element> pipeline, List<object> errors)
            {
                List<object> data = new List<object>();
                for (int i = 0; i < pipeline.Count; i++)
                {
                    Element element = pipeline[i];
                    data = element.Command == null ? Flatten(Evaluate(element.Expression, errors), true)
                        : Execute(element.Command, element.Parameters.Select(p => new KeyValuePair<string, object>(p.Key, p.Value == null ? null : Evaluate(p.Value, errors))).ToList(), i > 0, data, errors);
                }
                return data;
            }

            /// <summary>
            /// A value as a command receives it: a sub-pipeline gives its one object, a list of
            /// its objects, or null when it gives none, as PowerShell does.
            /// </summary>
            private static object Evaluate(Value value, List<object> errors)
            {
                if (value.Items != null)
                {
                    return value.Items.Select(v => Evaluate(v, errors)).ToList();
                }
                if (value.Pipeline == null)
                {
                    return value.Text;
                }
                List<object> output = RunPipeline(value.Pipeline, errors);
                foreach (string member in value.Members)
                {
                    output = output.OfType<PSObject>().Where(o => o.Properties[member] != null).Select(o => o.Properties[member].Value).ToList();
                }
                return output.Count == 0 ? null : output.Count == 1 ? output[0] : output;
            }

            /// <summary>
            /// An expression statement writes its objects, and null when it has none.
            /// </summary>
            private static List<object> Flatten(object value, bool keepNull)
            {
                List<object> values = value is IList ? Call.Flatten(value) : new List<object> { value };
                return keepNull || value != null ? values : new List<object>();
            }

            #region Parsing

            private List<Element> ParsePipeline()
            {
                List<Element> pipeline = new List<Element>();
                do
                {
                    SkipSpace(false);
                    pipeline.Add(pipeline.Count == 0 && at < text.Length && text[at] == '(' ? new Element { Expression = ParseValue() } : ParseCommand());
                }
                while (Take('|'));
                return pipeline;
            }

            private Element ParseCommand()
            {
                Element element = new Element { Command = ParseWord() };
                if (element.Command.Length == 0)
                {
                    throw Unexpected();
                }
                Spec spec;
                commands.TryGetValue(element.Command, out spec);
                while (SkipSpace(false) < text.Length && "|);\n".IndexOf(text[at]) < 0)
                {
                    if (IsParameterName())
                    {
                        at++;
                        string name = ParseWord();
                        bool isSwitch = spec != null && Resolve(spec, name).Count == 1 && spec.Switches.Contains(Resolve(spec, name)[0]);
                        bool hasValue = !isSwitch && SkipSpace(false) < text.Length && "|);\n".IndexOf(text[at]) < 0 && !IsParameterName();
                        element.Parameters.Add(new KeyValuePair<string, Value>(name, hasValue ? ParseValue() : null));
                    }
                    else
                    {
                        element.Parameters.Add(new KeyValuePair<string, Value>(null, ParseValue()));
                    }
                }
                return element;
            }

            private Value ParseValue()
            {
                Value first = ParsePrimary();
                if (SkipSpace(false) >= text.Length || text[at] != ',')
                {
                    return first;
                }
                Value array = new Value { Items = new List<Value> { first } };
                while (Take(','))
                {
                    SkipSpace(false);
                    array.Items.Add(ParsePrimary());
                }
                return array;
            }

            private Value ParsePrimary()
            {
                if (at >= text.Length)
                {
                    throw Unexpected();
                }
                char c = text[at];
                if (c == '(')
                {
                    at++;
                    Value sub = new Value { Pipeline = ParsePipeline() };
                    if (!Take(')'))
                    {
                        throw new Terminating("Missing closing ')' in expression.");
                    }
                    while (at < text.Length && text[at] == '.')
                    {
                        at++;
                        sub.Members.Add(ParseWord());
                    }
                    return sub;
                }
                if (c == '\'' || c == '"')
                {
                    StringBuilder quoted = new StringBuilder();
                    for (at++; ; at++)
                    {
                        if (at >= text.Length)
                        {
                            throw new Terminating("The string is missing the terminator: " + c + ".");
                        }
                        if (text[at] == c && !(at + 1 < text.Length && text[at + 1] == c))
                        {
                            break;
                        }
                        if (text[at] == c || (c == '"' && text[at] == '`' && at + 1 < text.Length))
                        {
                            at++;
                        }
                        quoted.Append(text[at]);
                    }
                    at++;
                    return new Value { Text = quoted.ToString() };
                }
                string word = ParseWord();
                if (word.Length == 0)
                {
                    throw Unexpected();
                }
                return new Value { Text = word };
            }

            /// <summary>
            /// A bare word: up to a space or one of | ( ) , ; (a parameter name also ends at :).
            /// </summary>
            private string ParseWord()
            {
                int start = at;
                while (at < text.Length && !char.IsWhiteSpace(text[at]) && "|(),;'\"".IndexOf(text[at]) < 0)
                {
                    at++;
                }
                return text.Substring(start, at - start);
            }

            private bool IsParameterName()
            {
                return text[at] == '-' && at + 1 < text.Length && char.IsLetter(text[at + 1]);
            }

            private int SkipSpace(bool newLines)
            {
                while (at < text.Length && (text[at] == ' ' || text[at] == '\t' || text[at] == '\r' || (newLines && (text[at] == '\n' || text[at] == ';'))))
                {
                    at++;
                }
                return at;
            }

            private bool Take(char c)
            {
                SkipSpace(false);
                if (at < text.Length && text[at] == c)
                {
                    at++;
                    return true;
                }
                return false;
            }

            private Terminating Unexpected()
            {
                return new Terminating(at < text.Length ? string.Format("Unexpected token '{0}' in expression or statement.", text[at]) : "An expression was expected after the end of the script.");
            }

            #endregion
        }

        #endregion

        #region Objects

        /// <summary>
        /// A returned object: a stand-in type name, its state element, its name and its other
        /// properties as name/value pairs.
        /// </summary>
        private static PSObject Item(string kind, XElement element, string name, params object[] properties)
        {
            PSObject item = new PSObject(new StandInItem { Kind = kind, Element = element, Name = name }).Add("Name", name);
            for (int i = 0; i < properties.Length; i += 2)
            {
                item.Add((string)properties[i], properties[i + 1]);
            }
            return item;
        }

        private static PSObject[] None
        {
            get { return new PSObject[0]; }
        }

        #endregion
    }
}
