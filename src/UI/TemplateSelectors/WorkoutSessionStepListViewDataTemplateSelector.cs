/*
 * Chooses the list item template for each workout session step by its kind. The three templates
 * are supplied through settable properties. The inter-circuit check runs before the plain rest
 * check, so a step flagged as both gets the inter-circuit template. A step that matches none of
 * the checks falls back to the base selector.
 */
using Seven.WorkoutSessionInfo;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Seven.UI.TemplateSelectors
{
    public class WorkoutSessionStepListViewDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ExerciseStepTemplate { get; set; }
        public DataTemplate RestStepTemplate { get; set; }
        public DataTemplate InterCircuitRestStepTemplate { get; set; }


        protected override DataTemplate SelectTemplateCore(object item, DependencyObject container)
        {
            WorkoutSessionStep step = item as WorkoutSessionStep;
            if (step.IsExerciseStep)
            {
                return ExerciseStepTemplate;
            }
            else if(step.IsInterCircuitRestStep)
            {
                return InterCircuitRestStepTemplate;
            }
            else if (step.IsRestStep && !step.IsInterCircuitRestStep)
            {
                return RestStepTemplate;
            }
            return base.SelectTemplateCore(item, container);
        }
    }
}
