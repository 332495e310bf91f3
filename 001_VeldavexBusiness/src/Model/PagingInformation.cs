/*
 * Describes one page of results: where it starts, how many items were asked for and returned, and
 * how many exist in all.
 */
namespace Veldavex.Business.Model
{
    public class PagingInformation
    {
        /// <summary>
        /// A mutable static default, read only by the one-argument constructor; the parameterless
        /// constructor leaves NumberRequested at zero.
        /// </summary>
        public static int DefaultNumberRequested = 10;

        public PagingInformation()
        {
        }

        public PagingInformation(int startingNumber)
        {
            StartingNumber = startingNumber;
            NumberRequested = DefaultNumberRequested;
        }

        public PagingInformation(int startingIndex, int numberRequested)
        {
            StartingNumber = startingIndex;
            NumberRequested = numberRequested;
        }

        public int StartingNumber { get; set; } 

        public int NumberRequested { get; set; }

        public int NumberReturned { get; set; }
        
        public int NumberAvailable { get; set; }

        public bool HasMore
        {
            get
            {
                // True while items remain past this page. For example, start 0, returned 10 and
                // available 25 gives 10 < 25, so true; start 20, returned 5 and available 25 gives
                // 25, so false.
                if (StartingNumber + NumberReturned < NumberAvailable)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
