// Stand-in for Windows PowerShell 5 (System.Management.Automation and .Runspaces) on Linux: the
// runspace, pipeline and command types the library calls. The FailoverClusters and Hyper-V
// commands are run on the stand-in machines' state (see README.md, "Stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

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
        public PSMemberInfoCollection<PSPropertyInfo> Members { get { return properties; } }

        public override string ToString()
        {
            return BaseObject == null ? string.Empty : BaseObject.ToString();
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
        public void Open() { }

        public void Close() { }

        public Pipeline CreatePipeline()
        {
            return new Pipeline();
        }

        public Pipeline CreatePipeline(string command, bool addToHistory)
        {
            Pipeline pipeline = new Pipeline();
            pipeline.Commands.AddScript(command);
            return pipeline;
        }

        public void Dispose() { }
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

    public class Pipeline : IDisposable
    {
        public CommandCollection Commands { get; } = new CommandCollection();

        public PipelineReader<object> Error { get { throw new NotImplementedException(); } }

        public Collection<PSObject> Invoke() { throw new NotImplementedException(); }

        public void Dispose() { }
    }
}
