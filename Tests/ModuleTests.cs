/*
 * Drives the two modules through the stub runtime's host calls and records each output update as a
 * string, then compares the whole sequence. SorterTests record every sorter output as "key:value":
 * key 0 carries debug text, key 1 the main output, and key 1+n port n. ZonePortTests set the zone
 * and port-setting parameters before FunctionMain, then push enable edges, text and replies.
 * ExampleTests runs Program.Main on scripted console input and checks the printed lines. xUnit
 * builds a new test-class instance for each test, so no module state carries from one test to the
 * next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Crestron.Logos.SplusObjects;
using UserModule_BRARIVIA;
using UserModule_SYNEVO;
using Xunit;

// Some tests redirect the console, which is shared by the whole process.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class SorterTests
{
    private readonly UserModuleClass_SYNEVO sorter = new UserModuleClass_SYNEVO( "SYNEVO", "1", CrestronStringEncoding.eEncodingASCII );
    private readonly List<string> heard = new List<string>();

    public SorterTests()
    {
        // Initialization comes before the handlers are hooked and before FunctionMain, which the
        // stub assumes has already happened.
        sorter.LogosSplusInitialize();
        foreach ( var output in sorter.m_StringOutputList )
        {
            uint signal = output.Key;
            // An entry reads like "3:#*PORT2[OK]\r\n", the output key and then the value.
            output.Value.Changed += value => heard.Add( $"{signal}:{value}" );
        }
        sorter.FunctionMain( null );
    }

    private void Receive( string text ) { sorter.m_StringInputList[0].Receive( text ); }

    [Fact]
    public void PortReplyGoesWholeToItsPortOutput()
    {
        // A reply tagged for port 2 comes out whole, line ending included, on key 3 after two
        // debug lines. Port 5 goes to key 6.
        Receive( "#*PORT2[OK]\r\n" );
        Receive( "#*PORT5[x]\r\n" );
        Assert.Equal( new[] { "0:Comport Return", "0:Return Response", "3:#*PORT2[OK]\r\n",
                              "0:Comport Return", "0:Return Response", "6:#*PORT5[x]\r\n" }, heard );
    }

    [Fact]
    public void UntaggedOrOutOfRangePortReplyReachesNoOutput()
    {
        // With no port tag, only the first debug line appears and no output receives the text.
        Receive( "nope]\r\n" );
        Assert.Equal( new[] { "0:Comport Return" }, heard );

        heard.Clear();
        var error = new StringWriter();
        TextWriter before = Console.Error;
        // The console is process-wide, so it is restored in finally. Port 40 reaches no output,
        // and the expected IndexOutOfRangeException text is what the stub's ObjectCatchHandler
        // writes to standard error.
        Console.SetError( error );
        try { Receive( "#*PORT40[x]\r\n" ); }
        finally { Console.SetError( before ); }
        Assert.Equal( new[] { "0:Comport Return", "0:Return Response" }, heard );
        Assert.Contains( "IndexOutOfRangeException", error.ToString() );
    }

    [Fact]
    public void OtherLineGoesToMainAndIncompleteLineIsDropped()
    {
        Receive( "READY\r\n" );
        // "partial" has no line end. It only produces the "Something Else" debug line and never
        // reaches key 1. The later bare "\r\n" goes to key 1 alone.
        Receive( "partial" );
        Receive( "\r\n" );
        Assert.Equal( new[] { "0:General Return", "1:READY\r\n", "0:Something Else", "0:General Return", "1:\r\n" }, heard );
    }
}

public class ZonePortTests
{
    private readonly UserModuleClass_BRARIVIA port = new UserModuleClass_BRARIVIA( "BRARIVIA", "2", CrestronStringEncoding.eEncodingASCII );
    private readonly List<string> rx = new List<string>();
    private readonly List<string> toSwitcher = new List<string>();

    public ZonePortTests()
    {
        port.LogosSplusInitialize();
        // Output 0 is the received payload and output 1 is the switcher command. FunctionMain is
        // left to Start so the parameters are set before it runs.
        port.m_StringOutputList[0].Changed += rx.Add;
        port.m_StringOutputList[1].Changed += toSwitcher.Add;
    }

    private void Start( ushort zone, string baud, string dataBits, string parity, string stopBits )
    {
        ( (UShortParameter)port.m_ParameterList[10] ).Value = zone;
        ( (StringParameter)port.m_ParameterList[11] ).Value = baud;
        ( (StringParameter)port.m_ParameterList[12] ).Value = dataBits;
        ( (StringParameter)port.m_ParameterList[13] ).Value = parity;
        ( (StringParameter)port.m_ParameterList[14] ).Value = stopBits;
        // FunctionMain runs last because it reads the zone and settings parameters and immediately
        // emits the settings command.
        port.FunctionMain( null );
    }

    private void Enable( ushort value ) { port.m_DigitalInputList[0].SetValue( value ); }
    private void Send( string text ) { port.m_StringInputList[0].Receive( text ); }
    private void Reply( string text ) { port.m_StringInputList[1].Receive( text ); }

    [Fact]
    public void StartSendsPortSettings()
    {
        // The zone and the four settings form "RS232para3[19200,7,E,2]\r", in the order baud, data
        // bits, parity, stop bits, with a carriage return at the end.
        Start( 3, "19200", "7", "E", "2" );
        Assert.Equal( new[] { "RS232para3[19200,7,E,2]\r" }, toSwitcher );
    }

    [Fact]
    public void EachRisingEdgeOfEnableResendsSettings()
    {
        Start( 2, "9600", "8", "N", "1" );
        // Start gives one command and this rising edge a second. A repeated 1 is no edge, and 0
        // then 1 adds the third, so the count is 3.
        Enable( 1 );
        Enable( 1 );
        Enable( 0 );
        Enable( 1 );
        Assert.Equal( 3, toSwitcher.Count );
        Assert.All( toSwitcher, command => Assert.Equal( "RS232para2[9600,8,N,1]\r", command ) );
    }

    [Fact]
    public void TextIsWrappedForTheZoneOnlyWhileEnabled()
    {
        Start( 2, "9600", "8", "N", "1" );
        // Before enable, text produces nothing. After enable, "hello" becomes
        // "RS232zone2[hello]\r".
        Send( "early" );
        Enable( 1 );
        Send( "hello" );
        Assert.Equal( new[] { "RS232para2[9600,8,N,1]\r", "RS232para2[9600,8,N,1]\r", "RS232zone2[hello]\r" }, toSwitcher );
    }

    [Fact]
    public void ReplyPayloadPassesOnlyWhileEnabledAndWhole()
    {
        Start( 2, "9600", "8", "N", "1" );
        // A reply before enable is dropped, the incomplete "#*PORT2[par" produces nothing, and
        // after Enable(0) "late" is dropped. Only the bracket contents of the complete reply,
        // "OK", come out.
        Reply( "#*PORT2[early]\r\n" );
        Enable( 1 );
        Reply( "#*PORT2[par" );
        Reply( "#*PORT2[OK]\r\n" );
        Enable( 0 );
        Reply( "#*PORT2[late]\r\n" );
        Assert.Equal( new[] { "OK" }, rx );
    }
}

public class ExampleTests
{
    [Fact]
    public void SwitcherReplyForTheZoneEndsOnItsReceiveOutput()
    {
        var output = new StringWriter();
        TextReader input = Console.In;
        TextWriter before = Console.Out;
        // The typed "\\r\\n" becomes literal backslash sequences that Main turns into control
        // characters. PORT3 goes to key 4, which is not wired to zone 2, so it gives no RX$.
        Console.SetIn( new StringReader( "ENABLE 1\nFM_SWT_MOD$ #*PORT2[OK]\\r\\n\nFM_SWT_MOD$ #*PORT3[no]\\r\\n\n" ) );
        Console.SetOut( output );
        try { Assert.Equal( 0, Program.Main( new[] { "2", "9600", "8", "N", "1" } ) ); }
        finally { Console.SetIn( input ); Console.SetOut( before ); }
        // The two settings lines come from FunctionMain and from the ENABLE 1 rising edge. The
        // last empty element comes from the newline after the final WriteLine.
        Assert.Equal( new[] {
            "TO_SWT_MOD$: RS232para2[9600,8,N,1]\\r", "TO_SWT_MOD$: RS232para2[9600,8,N,1]\\r",
            "DEBUG$: Comport Return", "DEBUG$: Return Response", "TO_COMPORT_MOD$[2]: #*PORT2[OK]\\r\\n", "RX$: OK",
            "DEBUG$: Comport Return", "DEBUG$: Return Response", "TO_COMPORT_MOD$[3]: #*PORT3[no]\\r\\n", "" },
            output.ToString().Split( Environment.NewLine ) );
    }
}
