// Stand-in for the control system's S+ runtime (Crestron.Logos.SplusLibrary), which no registry
// serves. Written from the calls that the two user modules make; it is not the runtime itself.
// Positions are 1-based and 0 means not found, as the modules' comments describe.
using System;
using Crestron.Logos.SplusObjects;

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue( int value ) { return value != 0; }

        public static int Find( string match, CrestronString text )
        {
            return text.Value.IndexOf( match, StringComparison.Ordinal ) + 1;
        }

        public static int FindNoCase( string match, CrestronString text )
        {
            return text.Value.IndexOf( match, StringComparison.OrdinalIgnoreCase ) + 1;
        }

        public static string Left( CrestronString text, int count )
        {
            return text.Value.Substring( 0, Math.Clamp( count, 0, text.Value.Length ) );
        }

        public static int Length( CrestronString text ) { return text.Value.Length; }

        // Cuts the first count characters off the text and returns them.
        public static string Remove( int count, CrestronString text )
        {
            string head = Left( text, count );
            text.UpdateValue( text.Value.Substring( head.Length ) );
            return head;
        }

        // Cuts everything up to and including the first match off the text and returns it; "" when
        // the match is not there.
        public static string Remove( string match, CrestronString text )
        {
            int position = Find( match, text );
            return position == 0 ? "" : Remove( position - 1 + match.Length, text );
        }

        // The value of the first run of digits in the text; 0 when it has none.
        public static int Atoi( CrestronString text )
        {
            int value = 0, i = 0;
            string s = text.Value;
            while ( i < s.Length && !char.IsAsciiDigit( s[i] ) ) i++;
            for ( ; i < s.Length && char.IsAsciiDigit( s[i] ); i++ ) value = value * 10 + ( s[i] - '0' );
            return value;
        }

        public static void ClearBuffer( BufferInput buffer ) { buffer.UpdateValue( "" ); }
    }
}
