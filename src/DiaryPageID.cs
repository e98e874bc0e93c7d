/// <summary>
/// Eighteen diary pages as bits 0 to 17, so one int holds any set of them; pageN is bit N-1.
/// </summary>
public enum DiaryPageID
{
    none,
    page01 = 1 << 0, page02 = 1 << 1, page03 = 1 << 2, page04 = 1 << 3,
    page05 = 1 << 4, page06 = 1 << 5, page07 = 1 << 6, page08 = 1 << 7,
    page09 = 1 << 8, page10 = 1 << 9, page11 = 1 << 10, page12 = 1 << 11,
    page13 = 1 << 12, page14 = 1 << 13, page15 = 1 << 14, page16 = 1 << 15,
    page17 = 1 << 16, page18 = 1 << 17
}
