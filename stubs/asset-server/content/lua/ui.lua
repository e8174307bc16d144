print("pal ui")
