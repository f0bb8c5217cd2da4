/*
 * Extension methods for formatting string arrays, removing characters, testing several prefixes or
 * suffixes, and changing a string's first letter, with no shared state. RemoveWhitespace is the
 * only method that calls another. Null or empty input maps to fixed results: "(null)" for a null
 * array, string.Empty from the removal methods, and "(Empty)" from ToDescription.
 */
using System;


namespace Valmevia
{
    // extend string operations for .NET 2.0
    public static class StringExtension
    {
        /// <summary>
        /// Used both for a null array and for each null element inside one.
        /// </summary>
        public static readonly string NullString    = "(null)";

        private const string                   kArraySeperator    = ", ";
        private const string                   kArrayStart        = "{ ";
        private const string                   kArrayEnd          = " }";

        public static string ToArrayString(this string[] array)
        {
            if ( array == null )
            {
                return NullString;
            }

            int arrayLength = array.Length;
            // Pre-sizes the builder, e.g. { "ab", null } gives 16 + 6 + 2 = 24 for the
            // 14-character "{ ab, (null) }"; null elements add nothing here and the builder grows
            // if needed.
            int bufferCapa  = 16 + arrayLength * 3;
            
            for ( int i = 0 ; i < arrayLength ; ++i )
            {
                bufferCapa += ( array[i] != null ) ? array[i].Length : 0;
            }

            System.Text.StringBuilder   buffer = new System.Text.StringBuilder( bufferCapa );

            buffer.Append( kArrayStart );

            for ( int i = 0 ; i < arrayLength ; ++i )
            {
                buffer.Append( array[i] != null ? array[i] : NullString );
                // Separators go only between elements, so an empty array yields "{  }" with two
                // spaces.
                if ( i != arrayLength - 1 )
                {
                    buffer.Append( kArraySeperator );
                }
            }

            buffer.Append( kArrayEnd );

            return buffer.ToString();
        }

        public static string RemoveChar ( this string str, char c )
        {
            // Null and empty both return string.Empty, so this method never returns null.
            if ( string.IsNullOrEmpty( str ) == true )
            {
                return string.Empty;
            }

            int     strLength = str.Length;
            int     resultIdx = 0;
            // Removing characters can only shorten the string, so the input's length is enough;
            // resultIdx is both the write position and the final length, e.g. "a b" without ' '
            // fills two slots and gives "ab".
            char[]  resultArr = new char[ strLength ];

            for ( int i = 0 ; i < strLength ; ++ i )
            {
                if ( str[i] != c )
                {
                    // insert
                    resultArr[ resultIdx++ ] = str[i];
                }
            }

            if ( resultIdx == 0 )
            {
                return string.Empty;
            }
            
            return new string( resultArr, 0, resultIdx );
        }

        public static string RemoveChars ( this string str, char[] cs )
        {
            if ( string.IsNullOrEmpty( str ) == true )
            {
                return string.Empty;
            }

            int     strLength = str.Length;
            int     resultIdx = 0;
            int     csLength  = cs.Length;
            char[]  resultArr = new char[ strLength ];
            
            for ( int s = 0 ; s < strLength ; ++ s )
            {
                bool    remove = false;
                // The inner loop stops at the first match, so duplicates in cs change nothing.
                for ( int c = 0 ; c < csLength ; ++ c )
                {
                    if ( str[s] == cs[c] )
                    {
                        remove = true;
                        break;
                    }
                }

                if ( remove == true )
                {
                    continue;
                }

                // insert
                resultArr[ resultIdx++ ] = str[ s ];   
            }

            if ( resultIdx == 0 )
            {
                return string.Empty;
            }
            
            return new string( resultArr, 0, resultIdx );
        }

        public static string RemoveWhitespace ( this string str )
        {
            // Only the space character is removed; tabs and newlines stay.
            return str.RemoveChar( ' ' );
        }

        public static bool StartsWith ( this string str, string[] args)
        {
            int     argLength = args.Length;
            for ( int i = 0; i < argLength ; ++ i )
            {
                // Stops at the first matching prefix and returns false for an empty args array;
                // this overload compares by the current culture, while EndsWith below takes its
                // comparison from the caller.
                if ( str.StartsWith( args[i] ) == true )
                {
                    return true;
                }
            }

            return false;
        }

        public static bool EndsWith ( this string str, string[] args, StringComparison comparison )
        {
            int     argLength = args.Length;
            for ( int i = 0; i < argLength ; ++ i )
            {
                if ( str.EndsWith( args[i] , comparison ) == true )
                {
                    return true;
                }
            }

            return false;
        }

        public static string ToDescription( this string str )
        {
            return( ( string.IsNullOrEmpty( str ) == true ) ? "(Empty)" : str );
        }

        public static string ToTitleLower (this string str )
        {
            if ( string.IsNullOrEmpty( str ) == true )
            {
                return str;
            }

            // Null, empty, or already-lowercase input is returned as the same object; otherwise
            // only the first character is lowered, e.g. "Name" becomes "name".
            if ( char.IsLower( str, 0 ) == true )
            {
                return str;
            }

            return char.ToLower( str[ 0 ] ) + str.Substring( 1 );
        }

        public static string ToTitleUpper ( this string str )
        {
            if ( string.IsNullOrEmpty( str ) == true )
            {
                return str;
            }

            // "name" becomes "Name"; input that already starts uppercase is returned unchanged.
            if ( char.IsUpper( str, 0 ) == true )
            {
                return str;
            }

            return char.ToUpper( str[ 0 ] ) + str.Substring( 1 );
        }
    }

    public class StringHelper
    {
    }
}
