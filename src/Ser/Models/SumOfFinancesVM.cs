using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace Ser.Models
{
    /// <summary>
    /// Клас для використання у процедурі (SELECT GROUP BY) для виведення даних за певний період по партнеру
    /// </summary>
    public class SumOfFinancesVM
    {
        /// <summary>
        /// Id послуги
        /// </summary>
        public int ServiceId { get; set; }

        /// <summary>
        /// Назва послуги
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Кількість кон-годин
        /// </summary>
        public decimal Hours { get; set; }

        /// <summary>
        /// Загальна сума
        /// </summary>
        [DataType(DataType.Currency)]
        public decimal Total { get; set; }
    }
}
