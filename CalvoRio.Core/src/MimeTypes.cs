namespace CalvoRio.Core
{
    /// <summary>
    /// MIME types known to GetMimeType; Unknown when no mapping is found.
    /// </summary>
    public enum MimeTypes
    {
        Unknown = 0,
        ImageJpeg,
        ImageGif,
        ImagePng,
        ImageSvg,
        TextCss,
        TextHtml,
        TextJavaScript,
        TextJson,
        TextPlain,
        TextXml
    }
}
