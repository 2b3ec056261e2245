namespace BIT.Core.Domain.Fem.Generators
{
    public class CheckPointOrder
    {
        /// <summary>
        /// Тип проверки прочности
        /// </summary>
        public StrengthType Type { get; set; }

        /// <summary>
        /// Номер балки
        /// </summary>
        public int BeamNumber { get; set; }

        /// <summary>
        /// Для расчета балки - номер типа балки в ряду
        /// </summary>
        public int GirderNumber { get; set; } = 1;

        /// <summary>
        /// Для расчета балки - шарнирное соединение
        /// </summary>
        public bool IsHingeJoint { get; set; }

        /// <summary>
        /// Для расчета плиты - относителная координата сечения
        /// </summary>
        public double RelativePosition { get; set; } = 0.5;

        /// <summary>
        /// Для расчета плиты - относителная координата сечения в поперечном направлении
        /// </summary>
        public double RelativePositionCross { get; set; } = 0.5;

        /// <summary>
        /// Умножить усилия на данный коэфициент
        /// </summary>
        public double MultiplyKoef { get; set; } = 1d;

        /// <summary>
        /// Only the check type is required; the other settings keep their defaults until set.
        /// </summary>
        public CheckPointOrder(StrengthType type)
        {
            Type = type;
        }
    }
}
