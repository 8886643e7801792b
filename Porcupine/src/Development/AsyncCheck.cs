/*
 * Declares an internal class whose only member is an empty parameterless constructor.
 */
namespace Porcupine.Development
{
    internal class AsyncCheck
    {
        public AsyncCheck()
        {
        }
    }
}
