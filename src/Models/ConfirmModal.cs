/*
 * Reply to an order status change, holding only the success flag, code and message.
 */
namespace Telrenex.Models
{
    class ConfirmModal
    {
        public bool status { get; set; }
        public int status_code { get; set; }
        public string message { get; set; }
    }
}
