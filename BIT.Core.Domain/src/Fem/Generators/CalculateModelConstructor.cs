/*
 * Drives a CalculateModelBuilder through its three abstract stages in a fixed order: preprocess,
 * process, then postprocess.
 */
using System;

namespace BIT.Core.Domain.Fem.Generators
{
    public class CalculateModelConstructor
    {
        private CalculateModelBuilder builder;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="builder"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public CalculateModelConstructor(CalculateModelBuilder builder)
        {
            // A null builder fails here, so Construct never has to check the field.
            this.builder = builder ?? throw new ArgumentNullException(nameof(builder));
        }

        /// <summary>
        /// Собрать конструкцию
        /// </summary>
        public void Construct()
        {
            // Construct returns nothing; the caller reads the built model afterwards from the
            // builder, for example through BuildResult.
            builder.BuildPreprocess();
            builder.BuildProcess();
            builder.BuildPostprocess();
        }
    }
}
