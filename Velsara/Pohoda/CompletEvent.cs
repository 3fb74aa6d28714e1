/*
 * Async callback that receives ImportCompletedEventArgs and returns an awaitable Task.
 */
using System.Threading.Tasks;

namespace Velsara.Pohoda
{
    public delegate Task CompletEvent(ImportCompletedEventArgs eventArgs);
}
