/*
 * Helpers for the database backups (the .mdb files in DBBAK).
 */
namespace BLL1
{
    public class CompressAcDb
    {
        /// <summary>A file size as text: bytes, K, M or G with two decimals.</summary>
        public static string CountSize(long bytes)
        {
            if (bytes < 1024) return bytes + "B";
            if (bytes < 1048576) return (bytes / 1024f).ToString("#0.00K");
            if (bytes < 1073741824) return (bytes / 1048576f).ToString("#0.00M");
            return (bytes / 1073741824f).ToString("#0.00G");
        }
    }
}
