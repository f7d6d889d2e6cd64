using System;

/// <summary>
/// Rule that matches when both inner rules match
/// 
/// 两个内部规则都匹配时才匹配的规则
/// </summary>
/// <typeparam name="T0">Value generic type;值泛型类型</typeparam>
internal class AndMatcher<T0> : IRule<T0>
{
    /// <summary>
    /// The first rule
    /// 
    /// 第一个规则
    /// </summary>
    private IRule<T0> candidate;

    /// <summary>
    /// The second rule
    /// 
    /// 第二个规则
    /// </summary>
    private IRule<T0> job;

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    /// <param name="candidate">The first rule;第一个规则</param>
    /// <param name="job">The second rule;第二个规则</param>
    public AndMatcher(IRule<T0> candidate, IRule<T0> job)
    {
        this.candidate = candidate;
        this.job = job;
    }

    /// <summary>
    /// Matches
    /// 
    /// 匹配
    /// </summary>
    /// <param name="priority">Value;值</param>
    /// <returns>Boolean value;逻辑值</returns>
    public bool Matches(T0 priority)
    {
        if (this.candidate.Matches(priority))
        {
            return this.job.Matches(priority);
        }

        return false;
    }
}
