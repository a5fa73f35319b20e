// Stand-in for Windows PowerShell 5 (System.Management.Automation and .Runspaces) on Linux: the
// runspace, pipeline and command types the library calls. A pipeline's commands, or the script
// given to AddScript, are run by WindowsStandIn.CommandRunner: the FailoverClusters and Hyper-V
// commands the code issues, on the stand-in machines' state (see README.md, "Stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using WindowsStandIn;

namespace System.Management.Automation
{
    public class PSPropertyInfo
    {
        internal PSPropertyInfo(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; set; }
    }

    public class PSMemberInfoCollection<T> : IEnumerable<T> where T : PSPropertyInfo
    {
        internal readonly List<T> items = new List<T>();

        public T this[string name]
        {
            get { return items.Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class PSObject
    {
        private readonly PSMemberInfoCollection<PSPropertyInfo> properties = new PSMemberInfoCollection<PSPropertyInfo>();

        public PSObject(object obj)
        {
            BaseObject = obj;
        }

        public object BaseObject { get; }
        public PSMemberInfoCollection<PSPropertyInfo> Properties { get { return properties; } }

        /// <summary>
        /// Adds a property, as the command that returns the object sets it.
        /// </summary>
        internal PSObject Add(string name, object value)
        {
            properties.items.Add(new PSPropertyInfo(name, value));
            return this;
        }

        public override string ToString()
        {
            return BaseObject == null ? string.Empty : BaseObject.ToString();
        }
    }

    /// <summary>
    /// An error a command wrote to the pipeline's error stream; it reads as its message.
    /// </summary>
    public class ErrorRecord
    {
        private readonly string message;

        internal ErrorRecord(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    public class RunspaceConfiguration
    {
        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace()
        {
            return new Runspace();
        }

        public static Runspace CreateRunspace(RunspaceConfiguration runspaceConfiguration)
        {
            return new Runspace();
        }
    }

    public class Runspace : IDisposable
    {
        internal string State = "BeforeOpen";

        public void Open()
        {
            State = "Opened";
        }

        public void Close()
        {
            State = "Closed";
        }

        public Pipeline CreatePipeline()
        {
            return new Pipeline { runspace = this };
        }

        public Pipeline CreatePipeline(string command, bool addToHistory)
        {
            Pipeline pipeline = CreatePipeline();
            pipeline.Commands.AddScript(command);
            return pipeline;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class CommandParameter
    {
        public CommandParameter(string name) : this(name, null) { }

        public CommandParameter(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }

    public class CommandParameterCollection : Collection<CommandParameter>
    {
        public void Add(string name)
        {
            Add(new CommandParameter(name));
        }

        public void Add(string name, object value)
        {
            Add(new CommandParameter(name, value));
        }
    }

    public class Command
    {
        public Command(string command) : this(command, false) { }

        public Command(string command, bool isScript)
        {
            CommandText = command;
            IsScript = isScript;
        }

        public string CommandText { get; }
        public bool IsScript { get; }
        public CommandParameterCollection Parameters { get; } = new CommandParameterCollection();

        public override string ToString()
        {
            return CommandText;
        }
    }

    public class CommandCollection : Collection<Command>
    {
        public void Add(string command)
        {
            Add(new Command(command));
        }

        public void AddScript(string scriptContents)
        {
            Add(new Command(scriptContents, true));
        }
    }

    public abstract class PipelineReader<T>
    {
        public abstract int Count { get; }

        public abstract Collection<T> ReadToEnd();
    }

    /// <summary>
    /// The error stream of a pipeline after it ran: reading it to the end empties it.
    /// </summary>
    internal sealed class ErrorReader : PipelineReader<object>
    {
        internal readonly List<object> items = new List<object>();

        public override int Count { get { return items.Count; } }

        public override Collection<object> ReadToEnd()
        {
            Collection<object> read = new Collection<object>(new List<object>(items));
            items.Clear();
            return read;
        }
    }

    public class Pipeline : IDisposable
    {
        internal Runspace runspace;
        private readonly ErrorReader error = new ErrorReader();
        private bool invoked;

        public CommandCollection Commands { get; } = new CommandCollection();

        public PipelineReader<object> Error { get { return error; } }

        /// <summary>
        /// Runs the commands once, in the open runspace: the output comes back, the errors that
        /// do not stop a command go to Error, and the others (an unknown command or parameter in
        /// a command, a script that does not parse) are thrown.
        /// </summary>
        public Collection<PSObject> Invoke()
        {
            return Invoke(null);
        }

        /// <summary>
        /// The same, with the given objects piped into the first command.
        /// </summary>
        public Collection<PSObject> Invoke(IEnumerable input)
        {
            if (runspace.State != "Opened")
            {
                throw new InvalidOperationException(string.Format("Cannot perform operation because the runspace is not in the 'Opened' state. Current state of runspace is '{0}'.", runspace.State));
            }
            if (invoked)
            {
                throw new InvalidOperationException("The pipeline has already been invoked. A pipeline can be invoked only once.");
            }
            invoked = true;
            return new Collection<PSObject>(CommandRunner.Run(Commands, error.items, input));
        }

        public void Dispose() { }
    }
}
