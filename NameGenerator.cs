/*
 * Generates random pronounceable names. It picks one of several pattern strings, maps each of its
 * characters to a part category, draws a random piece from that category's list, and joins the
 * pieces with the first letter capitalised. Part holds a category and its pieces, Structure holds
 * an ordered list of parts, and the static fields tie the pattern codes to the parts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NameGenerator
{
	#region CONFIG

    private static readonly string[] PREFIXES = "tr,tg,tk,tj,ra,re,ri,roxa,xi,xo,zy,ze,be,by".Split(new char[]{','});
    private static readonly string[] SYLLABLES_1 = "ak,at,in,on,aen,ion,uk,ug,ut,ee,aa,ii".Split(new char[]{','});
    private static readonly string[] SYLLABLES_2 = "ji,je,na,er,ki,nu,de,jo,de,ke,be,he,mo".Split(new char[]{','});
    private static readonly string[] POSTFIXES = "oz,z,dez,koz,ez,xy,xa,xe".Split(new char[]{','});
    /// <summary>
    /// The enum values are the character codes used in the pattern strings, so ToEnum can turn a
    /// pattern character straight into a PartType.
    /// </summary>
    private enum PartType
    {
        Prefix = 'P',
        Syllable1 = 'S',
        Syllable2 = 'T',
        Postfix = 'X'
    }
    /// <summary>
    /// Static initializers run in text order, so these parts are built after the piece arrays above
    /// and before VALID_PARTS below lists them.
    /// </summary>
    private static Part Prefix = new Part(PartType.Prefix, PREFIXES);
    private static Part Syllable1 = new Part(PartType.Syllable1, SYLLABLES_1);
    private static Part Syllable2 = new Part(PartType.Syllable2, SYLLABLES_2);
    private static Part Postfix = new Part(PartType.Postfix, POSTFIXES);

    private class Part
    {
        private string[] m_pieces = null;

        public Part(PartType type, string[] pieces)
        {
            Type = type;
            m_pieces = pieces;
        }
        public PartType Type { get; private set; }

        public string ToPart()
        {
            // The int overload of Range excludes the upper bound, so any piece index from 0 to
            // Length-1 can be drawn.
            return m_pieces[UnityEngine.Random.Range(0,m_pieces.Length)];
        }
    }
    private class Structure
    {
        private List<Part> m_parts = null;
        public Structure(List<Part> parts)
        {
            m_parts = parts;
        }
        public Structure(params Part[] parts)
        {
            m_parts = new List<Part>();

            foreach (Part part in parts)
                m_parts.Add(part);
        }
        public static Structure Parse(string structureString)
        {
            var partsForStructure = new List<Part>();

            foreach (var @char in structureString)
            {
                var partType = ToEnum<PartType>(@char);

                // The lookup matches by type; the patterns use only P, S, T and X, and each of
                // those has an entry.
                var partInstance = VALID_PARTS.Find(x => x.Type == partType);

                partsForStructure.Add(partInstance);
            }

            return new Structure(partsForStructure);
        }
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder(25);

            foreach (var part in m_parts)
                sb.Append(part.ToPart());

            // Upper-cases the first character of the first piece, so pattern "PS" drawing "tr" and
            // "ak" yields "Trak".
            var firstChar = sb[0];

            sb[0] = Char.ToUpper(firstChar);

            return sb.ToString();
        }
    }

    private static readonly List<Part> VALID_PARTS = new List<Part>()
    {
        Prefix, Syllable1, Syllable2, Postfix
    };

    /// <summary>
    /// Each pattern has an equal chance of being picked; where a letter repeats, as S in "STSX",
    /// each occurrence draws a fresh piece.
    /// </summary>
    private static readonly List<string> VALID_NAME_PROTOS = new List<string>()
    {
        "PSTX","PST","STSX","PSTS","PS","PX","SX","PSX"
    };

	#endregion CONFIG

    #region TRANSLATOR
    private static T ToEnum<T>(char @char)
    {
        return (T)Enum.ToObject(typeof(T), (ushort)@char);
    }
    #endregion TRANSLATOR

	public static string Create()	
	{
        var randomProtoIndex = UnityEngine.Random.Range(0, VALID_NAME_PROTOS.Count);

        var randomStructure = VALID_NAME_PROTOS[randomProtoIndex];

        var parsedStructure = Structure.Parse(randomStructure);

        return parsedStructure.ToString();
	}
}
