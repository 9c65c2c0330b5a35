namespace Ser.Models
{
    /// <summary>
    /// A named setting of the application (company details, mail settings, NotifyTo, Initialize).
    /// </summary>
    public class App
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Val { get; set; }
    }
}
