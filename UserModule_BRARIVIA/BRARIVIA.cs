/*
 * Bridges serial text between a control program and a switching module for one zone, with every
 * handler gated by the ENABLE input. Text arriving on TX$ is wrapped as "RS232zone<zone>[...]\r"
 * and sent out TO_SWT_MOD$, then the buffer is cleared. Replies arriving on FM_SWT_MOD$ are
 * trimmed to the part after "[" minus its last three characters and sent to RX$. The port settings
 * string "RS232para<zone>[baud,data,parity,stop]\r" is sent once at start-up and again on each
 * rising edge of ENABLE. LogosSplusInitialize must create the signals and attach the handlers
 * before any event can fire.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_BRARIVIA
{
    public class UserModuleClass_BRARIVIA : SplusObject
    {
        /// <summary>
        /// Static, so a single lock object is shared by every instance of this module in the
        /// program.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Signal indices: inputs and outputs each count from 0, while parameters use 10 to 14.
        /// LogosSplusInitialize registers each signal under its index.
        /// </summary>
        private const uint ENABLE__DigitalInput__ = 0;
        private const uint TX__DOLLAR____AnalogSerialInput__ = 0;
        private const uint FM_SWT_MOD___DOLLAR____AnalogSerialInput__ = 1;
        private const uint RX__DOLLAR____AnalogSerialOutput__ = 0;
        private const uint TO_SWT_MOD___DOLLAR____AnalogSerialOutput__ = 1;
        private const uint ZONE__Parameter__ = 10;
        private const uint BAUDRATE__Parameter__ = 11;
        private const uint DATABITS__Parameter__ = 12;
        private const uint PARITY__Parameter__ = 13;
        private const uint STOPBITS__Parameter__ = 14;
        
        DigitalInput ENABLE;
        BufferInput TX__DOLLAR__;
        BufferInput FM_SWT_MOD___DOLLAR__;
        StringOutput RX__DOLLAR__;
        StringOutput TO_SWT_MOD___DOLLAR__;
        UShortParameter ZONE;
        StringParameter BAUDRATE;
        StringParameter DATABITS;
        StringParameter PARITY;
        StringParameter STOPBITS;
        CrestronString SLAST__DOLLAR__;
        CrestronString SRXHEAD__DOLLAR__;
        CrestronString SJUNK__DOLLAR__;
        /// <summary>
        /// Length of the reply buffer after its "[" prefix is removed. It is held as a field and
        /// overwritten on each reply, not kept between replies.
        /// </summary>
        ushort NLEN = 0;
        SplusNVRAM _SplusNVRAM;
        /// <summary>
        /// Runs on the rising edge of ENABLE. It drops any TX or reply text that built up while
        /// disabled, then resends the port settings so the switcher is configured before traffic
        /// resumes.
        /// </summary>
        object ENABLE_OnPush_0 ( Object __EventInfo__ )
        {
            SignalEventArgs e = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(e);
                
                __context__.SourceCodeLine = 74;
                Functions.ClearBuffer ( TX__DOLLAR__ ) ;
                __context__.SourceCodeLine = 75;
                Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ;
                __context__.SourceCodeLine = 76;
                // ZONE is cast to short so it fills the {0:d} slot; the four string parameters are
                // inserted as given, separated by commas.
                MakeString ( TO_SWT_MOD___DOLLAR__ , "RS232para{0:d}[{1},{2},{3},{4}]\r", (short)ZONE.Value, BAUDRATE, DATABITS, PARITY, STOPBITS) ; 
                
                
            }
            catch (System.Exception __splus_exception__)
            {
                ObjectCatchHandler(__splus_exception__);
            }
            finally
            {
                ObjectFinallyHandler(__EventInfo__);
            }
            return this;
            
        }
        
    /// <summary>
    /// Handles reply text from the switcher. It acts only when ENABLE is high and a "]" is already
    /// in the buffer. Every path ends by clearing the buffer, so text without "]" is dropped rather
    /// than kept for a later chunk.
    /// </summary>
    object FM_SWT_MOD___DOLLAR___OnChange_1 ( Object __EventInfo__ )
    {
        SignalEventArgs e = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(e);
            
            __context__.SourceCodeLine = 82;
            if ( Functions.TestForTrue ( ENABLE.Value ) )
            {
                __context__.SourceCodeLine = 84;
                if ( Functions.TestForTrue ( Functions.Find ( "]" , FM_SWT_MOD___DOLLAR__ ) ) )
                {
                    __context__.SourceCodeLine = 86;
                    // Removes everything up to and including the first "[" into a scratch string,
                    // leaving only the payload and what follows it.
                    SJUNK__DOLLAR__.UpdateValue ( Functions.Remove ( "[" , FM_SWT_MOD___DOLLAR__ ) ) ;
                    __context__.SourceCodeLine = 87;
                    NLEN = (ushort) ( Functions.Length ( FM_SWT_MOD___DOLLAR__ ) ) ;
                    __context__.SourceCodeLine = 88;
                    // Keeps all but the last three characters. For example, if "HELLO]\r\n"
                    // remains, NLEN is 8, Remove takes the first 5 characters, and RX$ receives
                    // "HELLO".
                    RX__DOLLAR__.UpdateValue ( Functions.Remove ( (NLEN - 3) , FM_SWT_MOD___DOLLAR__ ) ) ;
                    __context__.SourceCodeLine = 89;
                    Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ;
                }
                else
                {
                    __context__.SourceCodeLine = 92;
                    Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ;
                }
            }
            else
            {
                __context__.SourceCodeLine = 95;
                Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ;
            }
            
            
        }
        catch (System.Exception __splus_exception__)
        {
            ObjectCatchHandler(__splus_exception__);
        }
        finally
        {
            ObjectFinallyHandler(__EventInfo__);
        }
        return this;
        
    }
    
    /// <summary>
    /// Forwards outgoing text while enabled. The whole buffer is formatted into one zone command,
    /// then cleared so the next change sends only new text. While disabled, text is discarded so it
    /// is not sent later.
    /// </summary>
    object TX__DOLLAR___OnChange_2 ( Object __EventInfo__ )
    {
        SignalEventArgs e = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(e);
            
            __context__.SourceCodeLine = 100;
            if ( Functions.TestForTrue ( ENABLE.Value ) )
            {
                __context__.SourceCodeLine = 102;
                MakeString ( TO_SWT_MOD___DOLLAR__ , "RS232zone{0:d}[{1}]\r", (short)ZONE.Value, TX__DOLLAR__) ; 
                __context__.SourceCodeLine = 103;
                Functions.ClearBuffer ( TX__DOLLAR__ ) ;
            }
            else
            {
                __context__.SourceCodeLine = 106;
                Functions.ClearBuffer ( TX__DOLLAR__ ) ;
            }
            
            
        }
        catch (System.Exception __splus_exception__)
        {
            ObjectCatchHandler(__splus_exception__);
        }
        finally
        {
            ObjectFinallyHandler(__EventInfo__);
        }
        return this;
        
    }
    
    /// <summary>
    /// Start-up entry point. It waits for initialization so the parameter values are loaded, then
    /// sends the port settings once, matching what the ENABLE push handler sends.
    /// </summary>
    public override object FunctionMain (  object __obj__ )
    {
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 112;
            WaitForInitializationComplete ( ) ;
            __context__.SourceCodeLine = 113;
            MakeString ( TO_SWT_MOD___DOLLAR__ , "RS232para{0:d}[{1},{2},{3},{4}]\r", (short)ZONE.Value, BAUDRATE, DATABITS, PARITY, STOPBITS) ; 
            
        }
        catch (System.Exception __splus_exception__)
        {
            ObjectCatchHandler(__splus_exception__);
        }
        finally
        {
            ObjectFinallyHandler();
        }
        return __obj__;
        
    }
    
    /// <summary>
    /// Creates the working strings and signals, registers each signal under its index constant, and
    /// then attaches the handlers. The handlers are attached last so that every signal they touch
    /// already exists.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        SLAST__DOLLAR__  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 256, this );
        // Holds at most 11 characters; the two other scratch strings hold up to 256.
        SRXHEAD__DOLLAR__  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 11, this );
        SJUNK__DOLLAR__  = new CrestronString( CrestronStringEncoding.eEncodingASCII, 256, this );
        
        
        
        
        ENABLE = new Crestron.Logos.SplusObjects.DigitalInput( ENABLE__DigitalInput__, this );
        m_DigitalInputList.Add( ENABLE__DigitalInput__, ENABLE );
        
        RX__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( RX__DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( RX__DOLLAR____AnalogSerialOutput__, RX__DOLLAR__ );
        
        TO_SWT_MOD___DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( TO_SWT_MOD___DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( TO_SWT_MOD___DOLLAR____AnalogSerialOutput__, TO_SWT_MOD___DOLLAR__ );
        
        // Both input buffers hold up to 256 characters; text past that cannot be held before a
        // handler clears them.
        TX__DOLLAR__ = new Crestron.Logos.SplusObjects.BufferInput( TX__DOLLAR____AnalogSerialInput__, 256, this );
        m_StringInputList.Add( TX__DOLLAR____AnalogSerialInput__, TX__DOLLAR__ );
        
        FM_SWT_MOD___DOLLAR__ = new Crestron.Logos.SplusObjects.BufferInput( FM_SWT_MOD___DOLLAR____AnalogSerialInput__, 256, this );
        m_StringInputList.Add( FM_SWT_MOD___DOLLAR____AnalogSerialInput__, FM_SWT_MOD___DOLLAR__ );
        
        ZONE = new UShortParameter( ZONE__Parameter__, this );
        m_ParameterList.Add( ZONE__Parameter__, ZONE );
        
        BAUDRATE = new StringParameter( BAUDRATE__Parameter__, this );
        m_ParameterList.Add( BAUDRATE__Parameter__, BAUDRATE );
        
        DATABITS = new StringParameter( DATABITS__Parameter__, this );
        m_ParameterList.Add( DATABITS__Parameter__, DATABITS );
        
        PARITY = new StringParameter( PARITY__Parameter__, this );
        m_ParameterList.Add( PARITY__Parameter__, PARITY );
        
        STOPBITS = new StringParameter( STOPBITS__Parameter__, this );
        m_ParameterList.Add( STOPBITS__Parameter__, STOPBITS );
        
        
        // Only the push of ENABLE is handled; releasing it triggers nothing here, and the gating
        // relies on reading ENABLE.Value inside the serial handlers.
        ENABLE.OnDigitalPush.Add( new InputChangeHandlerWrapper( ENABLE_OnPush_0, false ) );
        FM_SWT_MOD___DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( FM_SWT_MOD___DOLLAR___OnChange_1, true ) );
        TX__DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( TX__DOLLAR___OnChange_2, true ) );
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
    }
    
    public override void LogosSimplSharpInitialize()
    {
    }
    
    public UserModuleClass_BRARIVIA ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    /// <summary>
    /// Returns 1 for null and 0 otherwise, an integer rather than a bool.
    /// </summary>
    public int IsNull ( object obj )
    { return (obj == null) ? 1 : 0; }
    
    
    /// <summary>
    /// Holds no fields, so this module keeps nothing in non-volatile memory.
    /// </summary>
    [Crestron.Logos.SplusObjects.SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
        
    }
    
    
    /// <summary>
    /// Each wrapper returns 1 for true and 0 for false from the base event calls, giving integer
    /// results instead of bools.
    /// </summary>
    public class __CEvent__ : CEvent
    {
        public __CEvent__() {}
        public void Close() { base.Close(); }
        public int Reset() { return base.Reset() ? 1 : 0; }
        public int Set() { return base.Set() ? 1 : 0; }
        public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
    }
    /// <summary>
    /// Same integer-result wrapping for the mutex: WaitForMutex yields 1 when the mutex is acquired
    /// and 0 otherwise.
    /// </summary>
    public class __CMutex__ : CMutex
    {
        public __CMutex__() {}
        public void Close() { base.Close(); }
        public void ReleaseMutex() { base.ReleaseMutex(); }
        public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
    }
}

}
