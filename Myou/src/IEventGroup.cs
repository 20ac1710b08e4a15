/*
 * Lets MyouAnalytics keep buffers of different event types in one dictionary and count, add to and
 * clear them without knowing T.
 */
namespace Myou
{
   public interface IEventGroup
   {
       int Count { get; }
       void Add(BodyEvent bodyEvent);
       void Clear();
   }
}
