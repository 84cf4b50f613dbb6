/*
 * Provides an entry point whose Main returns immediately.
 */
namespace Elysium
{
    class Program
    {
        static void Main(string[] args)
        {
        }
    }
}
