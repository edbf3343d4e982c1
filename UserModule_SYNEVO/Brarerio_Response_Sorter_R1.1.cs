/*
 * Sorts lines arriving on one serial input into a per-port output or a general output, and sets a
 * text label on a debug output for each decision. On each serial change the handler checks the
 * buffer: a line ending in "]\r\n" with a "#*PORT" tag goes, by the number after the tag, to one
 * of 32 port outputs. Another line ending in "\r\n" goes to the main output, and anything else
 * only sets the debug label. LogosSplusInitialize must run first, because it creates every signal,
 * both scratch strings and the handler registration.
 */
using System;
using System.Collections.Generic;
using Crestron.SimplSharp;
using Crestron.SimplSharpPro;
using Crestron.SimplSharp.CrestronSockets;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharpPro.Fusion;
using Crestron.SimplSharpPro.UI;

namespace UserModule_SYNEVO
{
    public class UserModuleClass_SYNEVO : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Signal indices: debug and main come first, and the port outputs take indices 2 through
        /// 33, one per port.
        /// </summary>
        private const uint FM_SWT_MOD___DOLLAR____AnalogSerialInput__ = 0;
        private const uint DEBUG___DOLLAR____AnalogSerialOutput__ = 0;
        private const uint TO_MAIN___DOLLAR____AnalogSerialOutput__ = 1;
        private const uint TO_COMPORT_MOD___DOLLAR____AnalogSerialOutput__ = 2;
        
        /// <summary>
        /// Holds up to 256 characters of incoming serial text, which the handler reads and removes
        /// in place.
        /// </summary>
        BufferInput FM_SWT_MOD___DOLLAR__;
        StringOutput DEBUG___DOLLAR__;
        StringOutput TO_MAIN___DOLLAR__;
        InOutArray<StringOutput> TO_COMPORT_MOD___DOLLAR__;
        /// <summary>
        /// Scratch strings of 12 ASCII characters: SJUNK$ takes text cut from the front of the
        /// buffer or of STEMP$, and STEMP$ holds the tag and port number while the number is cut
        /// out.
        /// </summary>
        private CrestronString SJUNK__DOLLAR__;
        private CrestronString STEMP__DOLLAR__;
        ushort NLEN = 0;
        ushort NSTART = 0;
        ushort NZONE = 0;
        private SplusNVRAM _SplusNVRAM;
        
        object FM_SWT_MOD___DOLLAR___OnChange_0 (Object __EventInfo__)
        { 
		SignalEventArgs args = (SignalEventArgs)__EventInfo__;
		
		try
		{
			
			
			SplusExecutionContext __context__ = SplusThreadStartCode(args);
			
				__context__.SourceCodeLine = 33;
				// This test must come before the plain "\r\n" test, because a "]\r\n" ending also
				// contains "\r\n".
				if ( Functions.TestForTrue  ( ( Functions.Find( "]\r\n" , FM_SWT_MOD___DOLLAR__ ))  ) ) 
					{
					__context__.SourceCodeLine = 35;
					DEBUG___DOLLAR__  .UpdateValue ( "Comport Return"  ) ; 
					__context__.SourceCodeLine = 37;
					if ( Functions.TestForTrue  ( ( Functions.FindNoCase( "#*PORT" , FM_SWT_MOD___DOLLAR__ ))  ) ) 
						{
						__context__.SourceCodeLine = 39;
						DEBUG___DOLLAR__  .UpdateValue ( "Return Response"  ) ; 
						// Text before the tag goes to SJUNK$, so that the tag begins the buffer.
						SJUNK__DOLLAR__  .UpdateValue ( Functions.Remove (  Functions.FindNoCase( "#*PORT" , FM_SWT_MOD___DOLLAR__ ) - 1 , FM_SWT_MOD___DOLLAR__ )  ) ; 
						__context__.SourceCodeLine = 41;
						// The tag "#*PORT" is six characters, so removing six characters from the
						// start of STEMP$ leaves only the port number.
						NSTART = 6 ; 
						__context__.SourceCodeLine = 43;
						// The first "[" position minus one is the length of the tag plus the port
						// number, so "#*PORT3[ok]\r\n" gives 8 - 1 = 7.
						NLEN = (ushort) ( (Functions.Find( "[" , FM_SWT_MOD___DOLLAR__ ) - 1) ) ; 
						__context__.SourceCodeLine = 44;
						// Left copies "#*PORT3" without removing it, so the whole line stays in
						// the buffer for the port output below.
						STEMP__DOLLAR__  .UpdateValue ( Functions.Left( FM_SWT_MOD___DOLLAR__ ,  NLEN )  ) ; 
						__context__.SourceCodeLine = 45;
						SJUNK__DOLLAR__  .UpdateValue ( Functions.Remove (  NSTART , STEMP__DOLLAR__ )  ) ; 
						__context__.SourceCodeLine = 46;
						// Atoi reads the digits left in STEMP$, so "3" selects port output 3; the
						// outputs are indexed 1 to 32.
						NZONE = (ushort) ( Functions.Atoi( STEMP__DOLLAR__ ) ) ; 
						__context__.SourceCodeLine = 48;
						// The port output gets everything up to and including "]\r\n", with the
						// tag and brackets, for example "#*PORT3[ok]\r\n".
						TO_COMPORT_MOD___DOLLAR__[ NZONE]  .UpdateValue ( Functions.Remove( "]\r\n" , FM_SWT_MOD___DOLLAR__ )  ) ; 
						} 
					
					__context__.SourceCodeLine = 50;
					// A "]\r\n" line without the tag is dropped here, with no output except the
					// debug label.
					Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ; 
					} 
				
				else 
					{
					__context__.SourceCodeLine = 53;
					if ( Functions.TestForTrue  ( ( Functions.Find( "\r\n" , FM_SWT_MOD___DOLLAR__ ))  ) ) 
						{
						__context__.SourceCodeLine = 55;
						DEBUG___DOLLAR__  .UpdateValue ( "General Return"  ) ; 
						__context__.SourceCodeLine = 56;
						// Sends the text up to and including the first "\r\n" to the main output.
						TO_MAIN___DOLLAR__  .UpdateValue ( Functions.Remove( "\r\n" , FM_SWT_MOD___DOLLAR__ )  ) ; 
						__context__.SourceCodeLine = 57;
						Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ; 
						} 
					
					else 
						{
						__context__.SourceCodeLine = 61;
						DEBUG___DOLLAR__  .UpdateValue ( "Something Else"  ) ; 
						}
					
					}
				
			__context__.SourceCodeLine = 62;
			// Runs after every branch, so any text still in the buffer is discarded before the
			// next change.
			Functions.ClearBuffer ( FM_SWT_MOD___DOLLAR__ ) ; 
			
		}
			catch (Exception e) { ObjectCatchHandler(e); }
		finally { ObjectFinallyHandler(args); }
		return this;
		
    }
    
/// <summary>
/// Only waits for the runtime to finish initializing; all routing happens in the change handler.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            __context__.SourceCodeLine = 68;
            WaitForInitializationComplete ( ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
    }
    
    public override void LogosSplusInitialize()
    {
        SocketInfo __socketinfo__ = new SocketInfo( 1, this );
        InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
        _SplusNVRAM = new SplusNVRAM( this );
        
        SJUNK__DOLLAR__  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 12, this );
        STEMP__DOLLAR__  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 12, this );
        
        DEBUG___DOLLAR__ = new StringOutput( DEBUG___DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( DEBUG___DOLLAR____AnalogSerialOutput__, DEBUG___DOLLAR__ );
        TO_MAIN___DOLLAR__ = new StringOutput( TO_MAIN___DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( TO_MAIN___DOLLAR____AnalogSerialOutput__, TO_MAIN___DOLLAR__ );
        
        // InOutArray is addressed from 1, hence [i+1] below, while the signal indices start at 2.
        TO_COMPORT_MOD___DOLLAR__ = new InOutArray<StringOutput>( 32, this );
        for( uint i = 0; i < 32; i++ )
        {
            TO_COMPORT_MOD___DOLLAR__[i+1] = new StringOutput( TO_COMPORT_MOD___DOLLAR____AnalogSerialOutput__ + i, this );
            m_StringOutputList.Add( TO_COMPORT_MOD___DOLLAR____AnalogSerialOutput__ + i, TO_COMPORT_MOD___DOLLAR__[i+1] );
        }
        
        
        FM_SWT_MOD___DOLLAR__ = new BufferInput( FM_SWT_MOD___DOLLAR____AnalogSerialInput__, 256, this );
        m_StringInputList.Add( FM_SWT_MOD___DOLLAR____AnalogSerialInput__, FM_SWT_MOD___DOLLAR__ );
        
        
        // Registers the handler so it runs on every serial change of the input.
        FM_SWT_MOD___DOLLAR__.OnSerialChange.Add( new InputChangeHandlerWrapper( FM_SWT_MOD___DOLLAR___OnChange_0, true ) );
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
        
    }
    
    public override void LogosSimplSharpInitialize()
    {
        
        
    }
    
    public UserModuleClass_SYNEVO ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ){}
    
/// <summary>
/// Returns 1 for null and 0 otherwise, as an integer rather than a bool.
/// </summary>
public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }


/// <summary>
/// Has no fields, so nothing is kept in nonvolatile memory.
/// </summary>
[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ){}
    
};


/// <summary>
/// Wraps the platform event and turns its bool results into 1 or 0.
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
/// Wraps the platform mutex the same way, with a 1 or 0 result from WaitForMutex.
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
