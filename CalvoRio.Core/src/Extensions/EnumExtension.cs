using System;
using System.Collections.Generic;
using System.Linq;

namespace CalvoRio.Core.Extensions
{
    /// <summary>Provides extension methods for enum</summary>
    public static class EnumExtension
    {
        /// <summary>Performs a bitwise logical OR on the passed in type and value.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type">The type value.</param>
        /// <param name="value">The value value.</param>
        public static T Add<T>(this Enum type, T value)
        {
            // Assumes both the enum and T are int-backed; the boxed unbox to int throws
            // InvalidCastException for other underlying types.
            return (T)(object)((int)(object)type | (int)(object)value);
        }

        /// <summary>Optionally performs a bitwise logical OR on or removes the passed in type and value.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type">The type value.</param>
        /// <param name="value">The value value.</param>
        /// <param name="add">True to add, false to remove.</param>
        public static T AddOrRemove<T>(this Enum type, T value, bool add)
        {
            if (add == false)
            {
                // Removal clears the bits of value from type rather than toggling them.
                return type.Remove(value);
            }
            return type.Add(value);
        }

        /// <summary>Performs a bitwise logical AND with the passed in type and value and returns whether or not the result is the value itself.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type">The type value.</param>
        /// <param name="value">The value value.</param>
        public static bool Contains<T>(this Enum type, T value)
        {
            // True only when every bit of value is set in type; a value of zero is always
            // contained.
            return ((int)(object)type & (int)(object)value) == (int)(object)value;
        }

        /// <summary>Gets a mime type string from the specified MimeTypes value.</summary>
        /// <param name="mimeType">The MIME type value.</param>
        public static string GetMimeType(this MimeTypes mimeType, bool includeCharSet = false)
        {
            // Starts as image/jpeg so the ImageJpeg case only needs to break; every other case
            // overwrites the parts it changes.
            string type = "image";
            string subType = "jpeg";

            switch (mimeType)
            {
                case MimeTypes.ImageJpeg:
                    break;
                case MimeTypes.ImageGif:
                    subType = "gif";
                    break;
                case MimeTypes.ImagePng:
                    subType = "png";
                    break;
                case MimeTypes.ImageSvg:
                    subType = "svg+xml";
                    break;
                case MimeTypes.TextCss:
                    subType = "css";
                    type = "text";
                    break;
                case MimeTypes.TextHtml:
                    subType = "html";
                    type = "text";
                    break;
                case MimeTypes.TextJavaScript:
                    subType = "javascript";
                    type = "text";
                    break;
                case MimeTypes.TextJson:
                    subType = "json";
                    type = "text";
                    break;
                case MimeTypes.TextPlain:
                    subType = "plain";
                    type = "text";
                    break;
                case MimeTypes.TextXml:
                    subType = "xml";
                    type = "text";
                    break;
                default:
                    // Any enum member without a case here throws rather than defaulting to JPEG.
                    throw new ArgumentOutOfRangeException("mimeType", "The requested MIME type in invalid or has not been added to GetMimeType().");
            }

            string result = type + "/" + subType;

            // Only the types listed in IsMimeTypeText get a charset; CSS and JavaScript are text
            // types here but never receive one.
            if (includeCharSet && mimeType.IsMimeTypeText())
            {
                result += "; charset=utf-8";
            }

            return result;
        }

        /// <summary>Determines whether or not the specified mimeType is a text type string.</summary>
        /// <param name="mimeType">Type of the mime.</param>
        public static bool IsMimeTypeText(this MimeTypes mimeType)
        {
            // CSS and JavaScript are not listed, so they return false even though GetMimeType
            // gives them a text/ prefix.
            switch (mimeType)
            {
                case MimeTypes.TextHtml:
                case MimeTypes.TextJson:
                case MimeTypes.TextPlain:
                case MimeTypes.TextXml:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>Performs a bitwise logical AND and NOT with the passed in type and value.</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type">The type value.</param>
        /// <param name="value">The value value.</param>
        public static T Remove<T>(this Enum type, T value)
        {
            // Clears the bits of value from type; bits not set in type are unaffected.
            return (T)(object)((int)(object)type & ~(int)(object)value);
        }
    }
}
