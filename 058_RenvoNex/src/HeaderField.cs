/*
 * Base for header-field search helpers: a subclass gets a field name and a shared
 * MessageSearchTerms, and AddParameter records each query it builds there.
 */
using System;
using System.Web.Services;

internal abstract class HeaderField {
  protected readonly string FieldName;
  private readonly MessageSearchTerms searchTerms;

  protected HeaderField() {}

  protected HeaderField(string fieldName, MessageSearchTerms terms) {
    if (string.IsNullOrEmpty(fieldName)) {throw new ArgumentNullException("fieldName");}
    FieldName = fieldName;
    searchTerms = terms;
  }

  /// <summary>
  /// Returns the built query, but what it stores in the terms' created list is a second SearchQuery
  /// made from that query's text with false.
  /// </summary>
  protected SearchQuery AddParameter(string name, string condition, string value) {
    SearchQuery query = new SearchQuery(name, condition, value);
    searchTerms.GetCreatedQueries().Add(new SearchQuery(query.ToString(), false));
    return query;
  }
}
