using com.lanbenia.http.events;

namespace com.lanbenia.http
{
    /// <summary>
    /// Raised by WebClient before each request, so a handler can sign it.
    /// </summary>
    public delegate void PreMakeRequestEventHandler(PreMakeRequestEventArgs e);

    /// <summary>
    /// Raised by WebClient and WebRequestHandler while a file is sent.
    /// </summary>
    public delegate void UploadProgressChangedEventHandler(UploadProgressChangedEventArgs e);

    /// <summary>
    /// Raised by WebClient when an asynchronous upload ends, with its result or its error.
    /// </summary>
    public delegate void UploadFileCompletedEventHandler(UploadFileCompletedEventArgs e);
}
