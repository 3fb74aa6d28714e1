/*
 * Computes how many fixed-size batches cover a number of items.
 */
namespace BRAVIRA.Helpers
{
    public static class BatchHelper
    {
        public static int GetIterations(int itemCount, int batchSize)
        {
            if (itemCount <= 0)
                return 0;

            // Ceiling division: 101 items at size 50 gives 100/50+1 = 3.
            return (itemCount - 1) / batchSize + 1;
        }
    }
}
