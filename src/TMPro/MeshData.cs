using UnityEngine;


namespace TMPro
{
    /// <summary>
    /// Struct of array references: copying it shares the same arrays, so writes through one copy
    /// show in the other.
    /// </summary>
    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
        public Vector2[] uv0s;
        public Vector2[] uv2s;
        public Color32[] vertexColors;
        public Vector3[] normals;
        public Vector4[] tangents;
        public UIVertex[] uiVertices;
        /// <summary>
        /// Jagged array: each inner array has its own length and may be null until assigned.
        /// </summary>
        public UIVertex[][] meshArrays;
    }


    /// <summary>
    /// Pixels is 0, so an unset unit reads as pixels.
    /// </summary>
    public enum TagUnits
    {
        Pixels,

        FontUnits,

        Percentage
    }


    /// <summary>
    /// MaskOff is 0, the default for an unset masking type.
    /// </summary>
    public enum MaskingTypes
    {
        MaskOff,

        MaskHard,

        MaskSoft,
    }

    public enum MaskingOffsetMode
    {
        Percentage,

        Pixel
    }


    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,

        Completed
    }

    public enum TMP_CharacterType
    {
        Character,

        Sprite
    }

    public enum TextRenderFlags
    {
        Render,

        DontRender,

        GetPreferredSizes
    }

    /// <summary>
    /// Value type: assigning or passing it copies all five fields.
    /// </summary>
    public struct TMP_PageInfo
    {
        /// <summary>
        /// First Character of the Page
        /// </summary>
        public int firstCharacterIndex;

        /// <summary>
        /// Last Character of the Page
        /// </summary>
        public int lastCharacterIndex;

        /// <summary>
        /// Text's Ascender for the Page
        /// </summary>
        public float ascender;

        /// <summary>
        /// The baseline of the Text on this page.
        /// </summary>
        public float baseLine;

        /// <summary>
        /// Text's Descender for the Page
        /// </summary>
        public float descender;
    }


    /// <summary>
    /// Int fields default to 0, so an unassigned index cannot be told from index 0.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        public int spriteIndex;

        public int characterIndex;

        public int vertexIndex;
    }


    public struct TagAttribute
    {
        public int startIndex;

        public int length;

        public int hashCode;
    }


    public struct TMP_LinkInfo
    {
        /// <summary>
        /// Hashcode of link IDs
        /// </summary>
        public int hashCode;

        /// <summary>
        /// First Character of Link
        /// </summary>
        public int firstCharacterIndex;

        /// <summary>
        /// Last Character of Link
        /// </summary>
        public int lastCharacterIndex;

        /// <summary>
        /// Count of Number of Characters in Link
        /// </summary>
        public int characterCount;
    }


    /// <summary>
    /// Character is 0, the default mapping for an unset field.
    /// </summary>
    public enum TextureMappingOptions
    {
        /// <summary>
        /// Map over Character
        /// </summary>
        Character,

        /// <summary>
        /// Map over Line
        /// </summary>
        Line,

        /// <summary>
        /// Map over Paragraph or Block
        /// </summary>
        Paragraph,

        /// <summary>
        /// Map over RectTransform to match size and aspect of Target RectTransform
        /// </summary>
        MatchAspect
    };


    /// <summary>
    /// User defined structure defining the Vertex Attributes.
    /// </summary>
    public struct TMP_Vertex
    {
        /// <summary>
        /// Vertex Position relative to the Reference Frame.
        /// </summary>
        public Vector3 position;

        /// <summary>
        /// Vertex UV0 used for texture mapping.
        /// </summary>
        public Vector2 uv;

        /// <summary>
        /// Stores Additional Vertex Attributes such as Scaling and Bold information.
        /// </summary>
        public Vector2 uv2;

        /// <summary>
        /// Vertex Color where r,g,b,a correspond to Red, Green, Blue and Alpha (Transparency).
        /// </summary>
        public Color32 color;

        /// <summary>
        /// Normal (Perpendicular direction) of the Vertex
        /// </summary>
        public Vector3 normal;

        /// <summary>
        /// Vertex Tangent
        /// </summary>
        public Vector4 tangent;
    }


    /// <summary>
    /// Text Overflow Modes
    /// </summary>
    public enum TextOverflowModes
    {
        /// <summary>
        /// Overflow is 0, so a default TextOverflowModes selects it.
        /// </summary>
        Overflow,

        /// <summary>
        /// Truncate and replace overflow characters with ellipsis "..."
        /// </summary>
        Ellipsis,

        /// <summary>
        /// Truncate and mask overflow characters
        /// </summary>
        Masking,

        /// <summary>
        /// Truncate overflow characters
        /// </summary>
        Truncate,

        /// <summary>
        /// Place overflow text in a ScrollRect.
        /// </summary>
        ScrollRect,

        /// <summary>
        /// Page is 5; new modes appended after it keep existing values.
        /// </summary>
        Page
    };
}
