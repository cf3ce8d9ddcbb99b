/*
 * Maps the characters of a number string to five-digit sprite names, with one mapping per polar
 * name. Each polar gets a NumberMapping with its own base index, and that instance's GetSprite is
 * handed out as a tk2dxNumber.GetSpriteFunc from a static dictionary built on first use.
 */
using System.Collections.Generic;
using U2D;
using tk2dxNS;
using U2D.DesignPattern;

public class NumberMapping
{
    private static Dictionary< string, tk2dxNumber.GetSpriteFunc > numberMapping;
    private int baseIndex;

    public NumberMapping( int baseIndex )
    {
        this.baseIndex = baseIndex;
    }

    public static tk2dxNumber.GetSpriteFunc GetNumberMapping( string name )
    {
        if( null == numberMapping )
            InitNumberMapping();
        // An unknown name throws KeyNotFoundException from the dictionary indexer.
        return numberMapping[ name ];
    }

    public static void InitNumberMapping()
    {
        // Calling this again replaces the dictionary with fresh instances.
        numberMapping = new System.Collections.Generic.Dictionary<string, tk2dxNumber.GetSpriteFunc>();
        numberMapping.Add("Fire", new tk2dxNumber.GetSpriteFunc(new NumberMapping(40).GetSprite));
        numberMapping.Add("Water", new tk2dxNumber.GetSpriteFunc(new NumberMapping(50).GetSprite));
        numberMapping.Add("Earth", new tk2dxNumber.GetSpriteFunc(new NumberMapping(60).GetSprite));
        numberMapping.Add("Metal", new tk2dxNumber.GetSpriteFunc(new NumberMapping(70).GetSprite));
        numberMapping.Add("Wood", new tk2dxNumber.GetSpriteFunc(new NumberMapping(80).GetSprite));
        numberMapping.Add("Life", new tk2dxNumber.GetSpriteFunc(new NumberMapping(121).GetSprite));
    }

    private string GetSignSprite( string name )
    {
        // Any sign other than "-" or "+", or an unlisted base, yields an empty string.
        string s = string.Empty;
        switch( baseIndex )
        {
            case 40:
                if( "-" == name )
                    s = string.Format( "{0:D5}", 103 );
                else if( "+" == name )
                    s = string.Format( "{0:D5}", 104 );
                break;
            case 50:
                if( "-" == name )
                    s = string.Format( "{0:D5}", 105 );
                else if( "+" == name )
                    s = string.Format( "{0:D5}", 106 );
                break;
            case 60:
                if( "-" == name )
                    s = string.Format( "{0:D5}", 107 );
                else if( "+" == name )
                    s = string.Format( "{0:D5}", 108 );
                break;
            case 70:
                if( "-" == name )
                    s = string.Format( "{0:D5}", 109 );
                else if( "+" == name )
                    s = string.Format( "{0:D5}", 110 );
                break;
            case 80:
                if( "-" == name )
                    s = string.Format( "{0:D5}", 111 );
                else if( "+" == name )
                    s = string.Format( "{0:D5}", 112 );
                break;
            case 121:
                if( "-" == name )
                    s = string.Format( "{0:D5}", 119 );
                else if( "+" == name )
                    s = string.Format( "{0:D5}", 120 );
                break;
        }
        return s;
    }

    /// <summary>
    /// Non-numeric input is passed to GetSignSprite. Digit 0 maps to base + 9 and any other value
    /// to base + value - 1, zero-padded to five digits: with base 40, "3" gives "00042" and "0"
    /// gives "00049".
    /// </summary>
    public string GetSprite( string name )
    {
        int s = 0;
        bool success = int.TryParse( name, out s );
        if( !success )
            return GetSignSprite( name );

        if( s == 0 )
            return string.Format( "{0:D5}", baseIndex + 9 );
        else
            return string.Format( "{0:D5}", baseIndex + s - 1 );
    }
}
