// 054 BorderSettings2 is the same border-line class as 055 Border2 (same fields, same three-string tail); callers share Border2.
global using BorderSettings2 = Border2;
