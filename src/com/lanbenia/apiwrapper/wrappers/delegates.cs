namespace com.lanbenia.apiwrapper.wrappers
{
    /// <summary>
    /// Progress of an upload made through UploadAPIWrapper.UploadFileAsync.
    /// </summary>
    public delegate void ProgressChangedAsyncDelegate(int progressPercentage, long bytesSent, long totalBytesToSend, bool isSignificant);

    /// <summary>
    /// Raised with the file's path before UploadAPIWrapper.UploadFileAsync starts sending it.
    /// </summary>
    public delegate void PreUploadAsyncDelegate(string file);
}
