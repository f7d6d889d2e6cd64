// The formula error values under the name the evaluators give them: the same list as the project's ErrorValue2 (the
// evaluators' casts (ErrorValue3)0/2/3/5/8 for #DIV/0!, #N/A, #NAME?, #NUM!, #VALUE! are ErrorValue2's codes, and the
// evaluators test the same results with `is ErrorValue2` and `is ErrorValue3`), so one enum under both names.
global using ErrorValue3 = global::ErrorValue2;
