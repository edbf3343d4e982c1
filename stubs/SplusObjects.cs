// Stand-in for the control system's S+ runtime (Crestron.Logos.SplusObjects), which no registry
// serves. Written from the calls that the two user modules make; it is not the runtime itself.
// The host's side (Receive, SetValue, Changed, parameter values) is what the example and the tests
// use in place of the processor: handlers run at once on the caller's thread.
using System;
using System.Collections.Generic;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding { eEncodingASCII }

    public abstract class SplusObject
    {
        public readonly Dictionary<uint, DigitalInput> m_DigitalInputList = new Dictionary<uint, DigitalInput>();
        public readonly Dictionary<uint, BufferInput> m_StringInputList = new Dictionary<uint, BufferInput>();
        public readonly Dictionary<uint, StringOutput> m_StringOutputList = new Dictionary<uint, StringOutput>();
        public readonly Dictionary<uint, object> m_ParameterList = new Dictionary<uint, object>();
        public SplusStructureBase NVRAM;

        protected SplusObject( string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType ) {}

        public abstract object FunctionMain( object __obj__ );
        public abstract void LogosSplusInitialize();
        public abstract void LogosSimplSharpInitialize();

        protected SplusExecutionContext SplusThreadStartCode( SignalEventArgs args ) { return new SplusExecutionContext(); }
        protected SplusExecutionContext SplusFunctionMainStartCode() { return new SplusExecutionContext(); }

        // The host runs LogosSplusInitialize and sets the parameters before it calls FunctionMain,
        // so initialization is complete by then.
        protected void WaitForInitializationComplete() {}

        // As the processor's error log would, the exception goes to standard error.
        protected void ObjectCatchHandler( Exception e ) { Console.Error.WriteLine( e ); }
        protected void ObjectFinallyHandler() {}
        protected void ObjectFinallyHandler( object __EventInfo__ ) {}

        protected void MakeString( StringOutput output, string format, params object[] args )
        {
            output.UpdateValue( string.Format( format, args ) );
        }
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine;
    }

    public class SignalEventArgs : EventArgs
    {
    }

    public class InputChangeHandlerWrapper
    {
        private readonly Func<object, object> handler;
        private readonly bool allowReentry;
        private bool running;

        public InputChangeHandlerWrapper( Func<object, object> handler, bool allowReentry )
        {
            this.handler = handler;
            this.allowReentry = allowReentry;
        }

        internal void Run()
        {
            if ( running && !allowReentry ) return;
            running = true;
            try { handler( new SignalEventArgs() ); }
            finally { running = false; }
        }
    }

    // Holds at most its capacity in characters: a longer value is cut.
    public class CrestronString
    {
        private readonly int capacity;

        public CrestronString( CrestronStringEncoding encoding, int capacity, SplusObject owner ) { this.capacity = capacity; }

        public string Value { get; private set; } = "";

        public void UpdateValue( string value )
        {
            Value = value.Length > capacity ? value.Substring( 0, capacity ) : value;
        }

        public override string ToString() { return Value; }
    }

    public class BufferInput : CrestronString
    {
        public readonly List<InputChangeHandlerWrapper> OnSerialChange = new List<InputChangeHandlerWrapper>();

        public BufferInput( uint signal, int capacity, SplusObject owner ) : base( CrestronStringEncoding.eEncodingASCII, capacity, owner ) {}

        // The host's call: text received on this input is added to the buffer, then the handlers run.
        public void Receive( string text )
        {
            UpdateValue( Value + text );
            foreach ( InputChangeHandlerWrapper wrapper in OnSerialChange ) wrapper.Run();
        }
    }

    public class StringOutput
    {
        public StringOutput( uint signal, SplusObject owner ) {}

        // The host hears each update here.
        public event Action<string> Changed;

        public void UpdateValue( string value ) { Changed?.Invoke( value ); }
    }

    public class DigitalInput
    {
        public readonly List<InputChangeHandlerWrapper> OnDigitalPush = new List<InputChangeHandlerWrapper>();

        public DigitalInput( uint signal, SplusObject owner ) {}

        public ushort Value { get; private set; }

        // The host's call: a rising edge runs the push handlers.
        public void SetValue( ushort value )
        {
            bool rising = Value == 0 && value != 0;
            Value = value;
            if ( rising ) foreach ( InputChangeHandlerWrapper wrapper in OnDigitalPush ) wrapper.Run();
        }
    }

    public class UShortParameter
    {
        public UShortParameter( uint signal, SplusObject owner ) {}

        public ushort Value { get; set; }
    }

    public class StringParameter
    {
        public StringParameter( uint signal, SplusObject owner ) {}

        public string Value { get; set; } = "";

        public override string ToString() { return Value; }
    }

    public class InOutArray<T>
    {
        private readonly T[] items;

        public InOutArray( int count, SplusObject owner ) { items = new T[count]; }

        // Indexed from 1; any other index throws.
        public T this[uint index]
        {
            get { return items[index - 1]; }
            set { items[index - 1] = value; }
        }
    }

    public class SocketInfo
    {
        public SocketInfo( int count, SplusObject owner ) {}

        public bool ResolveHostName { get; }
    }

    [AttributeUsage( AttributeTargets.Class )]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute( int id, bool a, bool b ) {}
    }

    public class SplusStructureBase
    {
        public SplusStructureBase( SplusObject __caller__ ) {}

        public void PopulateCustomAttributeList( bool value ) {}
    }
}
