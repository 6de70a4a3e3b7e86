/*
 * SMS template: an id that SendMessageAsync sends, plus its text.
 */
namespace DataLib.Models
{
    public class SMSTemplate
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
