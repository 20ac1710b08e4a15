/*
 * Describes the identity and signing fields that any signed request must expose.
 */
namespace Sytazo.SEP.Foundation
{
   public interface ISignatureRequest
    {
       string TokenId { get; set; }
       string TimeStamp { get; set; }
       string AppName { get; set; }
       string Signature { get; set; }
    }
}
