/*
 * Upload reply with no fields beyond the status code and error message it inherits.
 */
using System.Runtime.Serialization;


namespace Sytazo.SEP.Foundation.CloudResource {
    [DataContract]
    public class UploadResourceResponse : BasicResponse { }
}
