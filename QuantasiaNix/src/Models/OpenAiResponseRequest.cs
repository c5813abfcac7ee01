/*
 * Models the JSON of a response-style model request and its reply. A request carries the model
 * name, the input and an output-token cap. A reply holds output items, and each item holds typed
 * content parts with text. An error payload maps to OpenAiError, and OpenAiException carries that
 * error's message, type and code.
 */
namespace QuantasiaNix.Models
{
    public sealed class OpenAiResponseRequest
    {
        /// <summary>
        /// The lower-case property names match the JSON field names directly when serialized
        /// without a naming policy.
        /// </summary>
        public string model { get; set; }
        /// <summary>
        /// Typed as object, so the serializer writes whatever runtime shape the caller assigns.
        /// </summary>
        public object input { get; set; }
        public int max_output_tokens { get; set; }
    }

    public sealed class OpenAiResponse
    {
        public string id { get; set; }
        public List<OpenAiOutputItem> output { get; set; }
    }

    public sealed class OpenAiOutputItem
    {
        public string type { get; set; }
        public List<OpenAiContentItem> content { get; set; }
    }

    public sealed class OpenAiContentItem
    {
        public string type { get; set; }
        public string text { get; set; }
    }

    public sealed class OpenAiErrorResponse
    {
        public OpenAiError error { get; set; }
    }

    public sealed class OpenAiError
    {
        public string message { get; set; }
        public string type { get; set; }
        public string code { get; set; }
    }

    public sealed class OpenAiException : Exception
    {
        public string ErrorType { get; }
        public string ErrorCode { get; }

        public OpenAiException(string message, string type, string code) : base(message)
        {
            ErrorType = type;
            ErrorCode = code;
        }
    }
}
