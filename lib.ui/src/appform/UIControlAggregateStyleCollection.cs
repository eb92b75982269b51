/*
 * Typed list of UIControlAggregateStyle components built on CollectionBase. Add, AddRange and
 * Remove pass straight to the inner List, and the indexer casts each entry back to the style type.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace lib.ui.appform {
  /**
   * Impelmentation of Collection of UIControlAggregateStyle.
   */
  public class UIControlAggregateStyleCollection : CollectionBase {
    public void Remove(UIControlAggregateStyle C) {
      this.List.Remove(C);
    }

    public int Add(UIControlAggregateStyle C) {
      return this.List.Add(C);
    }

    /// <summary>
    /// Adds each element in array order and keeps duplicates; a null array throws when the loop
    /// enumerates it.
    /// </summary>
    public void AddRange(UIControlAggregateStyle [] C) {
      foreach(UIControlAggregateStyle column in C) {
        this.List.Add(column);
      }
    }

    /**
     * Index'r function.
     */
    public UIControlAggregateStyle this[int index] {
      get {
        return (UIControlAggregateStyle) this.List[index];
      }
    }
  }
} 
