// Alias of the page layout calculator: PageLayout2 (.2-.8, out) repeats PageLayoutCalculator's parts method for method.
global using PageLayout2 = PageLayoutCalculator;
