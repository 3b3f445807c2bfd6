namespace XmlConverter1001
{
    /// <summary>
    /// Tells the type of an input file, so that Converter can pick the record collection for it.
    /// </summary>
    public interface IFileTypeDetector
    {
        FileDescriptor.OrgFileTypes DetermineType(string filename);
    }
}
