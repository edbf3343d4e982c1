// Does the host's part that the control system's processor and program do: creates the two
// modules, sets the zone module's parameters, joins the sorter's port output for the zone to the
// zone module's input, starts both, passes typed input lines in and prints every output update.
using System;
using Crestron.Logos.SplusObjects;
using UserModule_BRARIVIA;
using UserModule_SYNEVO;

public static class Program
{
    public static int Main( string[] args )
    {
        // With fewer than five arguments, Main returns 2 before creating either module.
        if ( args.Length < 5 )
        {
            Console.Error.WriteLine( "usage: Example ZONE BAUDRATE DATABITS PARITY STOPBITS   (for example: 2 9600 8 N 1)" );
            return 2;
        }
        // ushort.Parse throws on a zone that is not a number or is outside 0 to 65535.
        ushort zone = ushort.Parse( args[0] );

        var sorter = new UserModuleClass_SYNEVO( "SYNEVO", "1", CrestronStringEncoding.eEncodingASCII );
        var port = new UserModuleClass_BRARIVIA( "BRARIVIA", "2", CrestronStringEncoding.eEncodingASCII );
        sorter.LogosSplusInitialize();
        port.LogosSplusInitialize();

        ( (UShortParameter)port.m_ParameterList[10] ).Value = zone;
        // The loop maps i - 10, so parameters 11 to 14 get args[1] to args[4]: baud, data bits,
        // parity, stop bits.
        for ( uint i = 11; i <= 14; i++ ) ( (StringParameter)port.m_ParameterList[i] ).Value = args[i - 10];

        foreach ( var output in sorter.m_StringOutputList )
        {
            // Key k of 2 or more is port k-1, so key 3 prints as TO_COMPORT_MOD$[2].
            string name = output.Key == 0 ? "DEBUG$" : output.Key == 1 ? "TO_MAIN$" : $"TO_COMPORT_MOD$[{output.Key - 1}]";
            output.Value.Changed += value => Print( name, value );
        }
        port.m_StringOutputList[0].Changed += value => Print( "RX$", value );
        port.m_StringOutputList[1].Changed += value => Print( "TO_SWT_MOD$", value );

        // For zone 2 this is key 3. It is hooked after the print handler, so the sorter line
        // prints before the port module's RX$. A zone with no such key makes the dictionary
        // indexer throw.
        sorter.m_StringOutputList[1u + zone].Changed += value => port.m_StringInputList[1].Receive( value );

        // Started only after the parameters and handlers are in place, because the port module
        // sends its settings command as soon as it starts.
        sorter.FunctionMain( null );
        port.FunctionMain( null );

        string line;
        while ( ( line = Console.ReadLine() ) != null )
        {
            // Splits at the first space only, so "TX$ a b" gives the name "TX$" and the text "a
            // b". A line with no space gives empty text.
            string[] parts = line.Split( ' ', 2 );
            // Typed two-character \r and \n become real control characters.
            string text = parts.Length > 1 ? parts[1].Replace( "\\r", "\r" ).Replace( "\\n", "\n" ) : "";
            switch ( parts[0] )
            {
                // "0" clears the input and any other text sets it. The stub runs the handlers only
                // on a rising edge.
                case "ENABLE": port.m_DigitalInputList[0].SetValue( (ushort)( text == "0" ? 0 : 1 ) ); break;
                case "TX$": port.m_StringInputList[0].Receive( text ); break;
                case "FM_SWT_MOD$": sorter.m_StringInputList[0].Receive( text ); break;
                default: Console.Error.WriteLine( $"unknown input '{parts[0]}', skipped" ); break;
            }
        }
        return 0;
    }

    private static void Print( string name, string value )
    {
        // Control characters are escaped back so each update stays on one printed line.
        Console.WriteLine( $"{name}: {value.Replace( "\r", "\\r" ).Replace( "\n", "\\n" )}" );
    }
}
